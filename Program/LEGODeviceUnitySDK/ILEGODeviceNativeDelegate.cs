namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// The hub SDK's messages about one device, each with JSON naming the device by DeviceID.
    /// </summary>
    public interface ILEGODeviceNativeDelegate
    {
        void LEDeviceDidAddService(string jsonData);
        void LEDeviceDidChangeButtonState(string jsonData);
        void LEDeviceDidChangeName(string jsonData);
        void LEDeviceDidFailToAddServiceWithError(string jsonData);
        void LEDeviceDidRemoveService(string jsonData);
        void LEDeviceDidUpdateBatteryLevel(string jsonData);
        void LEDeviceDidUpdateLowVoltageState(string jsonData);
        void LEDeviceDidUpdateDeviceInfo(string jsonData);
    }
}
