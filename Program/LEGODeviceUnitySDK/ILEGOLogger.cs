/*
 * Sets verbosity with one LEGOLogLevel, from Verbose (0) to None (5).
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOLogger
    {
        void SetLogLevel(LEGOLogLevel level);
    }
}
