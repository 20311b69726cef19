/*
 * The hub manager: scanning, connecting and disconnecting by device ID, lookup, and registration
 * of event delegates.
 */
using System;
using System.Collections.Generic;

namespace LEGODeviceUnitySDK
{
    public interface ILEGODeviceManager
    {
        ILEGODevice[] Devices { get; }
        void RegisterDelegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate);
        void UnregisterDelegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate);
        ILEGODevice FindLegoDevice(string deviceID);
        /// <summary>
        /// WebViewManager asks this for DeviceState.Connected to tell the web content whether any
        /// hub is connected.
        /// </summary>
        List<ILEGODevice> DevicesInState(DeviceState deviceState);
        void Scan();
        void StopScanning();
        void ConnectToDevice(string legoDeviceID);
        void DisconnectDevice(string legoDeviceID);
        void AllDevices(Action action);
    }
}
