using System;

namespace LegoDeviceSDK.Wrapper
{
    /// <summary>
    /// Defines the methods that are specific to the DeviceManager.
    /// </summary>
    public interface IDeviceManagerWrapper : IDisposable
    {
        LEGODeviceUnitySDK.ILEGODeviceManagerNativeDelegate UnityDeviceManagerDelegate { get; set; }
        void Scan();
        void StopScanning();
        /// <summary>
        /// deviceID is not checked, so null or empty IDs are accepted and the call returns without
        /// doing anything.
        /// </summary>
        void ConnectToDevice(string deviceID);
        void DisconnectDevice(string deviceID);
        string AllDevices();
    }
    

    /// <summary>
    /// Implements the Methods that the Unity Script can call on the DeviceManager.
    /// </summary>
    public class DeviceManagerWrapper : IDeviceManagerWrapper
    {
        public LEGODeviceUnitySDK.ILEGODeviceManagerNativeDelegate UnityDeviceManagerDelegate { get; set; }
        
        public void Scan()
        {
        }

        public void StopScanning()
        {
        }

        public void ConnectToDevice(string deviceID)
        {
            
        }

        public void DisconnectDevice(string deviceID)
        {
            
        }
        
        /// <summary>
        /// Returns the same value on every call, whether or not Scan has run.
        /// </summary>
        public string AllDevices()
        {
            return "";
        }
        
        /// <summary>
        /// There is nothing to release, so calling Dispose repeatedly has no further effect.
        /// </summary>
        public void Dispose()
        {

        }

    }

}
