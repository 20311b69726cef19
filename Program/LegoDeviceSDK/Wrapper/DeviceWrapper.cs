namespace LegoDeviceSDK.Wrapper
{
    /// <summary>
    /// Defines the methods that are specific to the Device.
    /// </summary>
    public interface IDeviceWrapper
    {
        LEGODeviceUnitySDK.ILEGODeviceNativeDelegate UnityDeviceDelegate { get; set; }
        void ChangeDeviceName(string deviceID, string deviceName);
    }


    /// <summary>
    /// Implements the Methods that the Unity Script can call on the Device.
    /// </summary>
    public class DeviceWrapper : IDeviceWrapper
    {
        public LEGODeviceUnitySDK.ILEGODeviceNativeDelegate UnityDeviceDelegate { get; set; }

        /// <summary>
        /// Neither argument is validated. A null or empty name is accepted, and the call returns
        /// without renaming anything.
        /// </summary>
        public void ChangeDeviceName(string deviceID, string deviceName)
        {

        }
    }
}
