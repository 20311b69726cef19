/*
 * Status values of the SDK: NotInitialized or Ok.
 */
namespace LEGODeviceUnitySDK
{
    public enum LEGOSDKStatus
    {
        NotInitialized,
        Ok,
    }
}
