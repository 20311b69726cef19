/*
 * Holds a single callback, OnSDKDisappeared, for the SDK going away.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOSDKState
    {
        void OnSDKDisappeared();
    }
}
