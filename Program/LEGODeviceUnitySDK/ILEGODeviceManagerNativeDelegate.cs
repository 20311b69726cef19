/*
 * Entry points for device manager events that arrive as unparsed JSON strings. They cover a hub
 * appearing and disappearing, each step of connecting and interrogating it, failure to connect and
 * disconnection.
 */
namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// The hub SDK's device manager messages, each with the device's JSON.
    /// </summary>
    public interface ILEGODeviceManagerNativeDelegate
    {
        void LEDeviceManagerDeviceDidAppear(string jsonData);
        void LEDeviceManagerDeviceDidDisappear(string jsonData);
        void LEDeviceManagerDidDisconnectFromDevice(string jsonData);
        void LEDeviceManagerDidFailToConnectToDevice(string jsonData);
        void LEDeviceManagerDidFinishInterrogatingDevice(string jsonData);
        void LEDeviceManagerDidStartInterrogatingDevice(string jsonData);
        void LEDeviceManagerWillStartConnectingToDevice(string jsonData);
        void LEDeviceManagerDidChangeDeviceConnectingState(string jsonData);
    }
}
