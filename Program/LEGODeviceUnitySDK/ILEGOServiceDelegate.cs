/*
 * Base of the typed service delegates; told old and new input format or raw value data.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOServiceDelegate
    {
        void DidUpdateInputFormat(LEGOService service, LEGOInputFormat oldFormat, LEGOInputFormat newFormat);
        void DidUpdateValueData(LEGOService service, string oldValueData, string newValueData);
    }
}
