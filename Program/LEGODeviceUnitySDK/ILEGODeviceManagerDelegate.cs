/*
 * Receives hub appear, disappear and connection events; WebViewManager implements it and acts on
 * connect and disconnect only.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGODeviceManagerDelegate
    {
        void DeviceDidAppear(ILEGODevice device);
        void DeviceDidDisappear(ILEGODevice device);
        void DidConnectoToDevice(ILEGODevice device);
        void DidDisconnectFromDevice(ILEGODevice device);
        void DidFailToConnectToDevice(ILEGODevice device);
    }
}
