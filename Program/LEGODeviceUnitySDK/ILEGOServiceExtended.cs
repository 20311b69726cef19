/*
 * The internal side of a service that takes in updates as parsed JSONNode data.
 */
namespace LEGODeviceUnitySDK
{
    internal interface ILEGOServiceExtended : ILEGOService
    {
        void UpdateServiceData(JSONNode jsonData);
        void DidUpdateInputFormat(JSONNode jsonData);
        void DidUpdateValueData(JSONNode jsonData);
    }
}
