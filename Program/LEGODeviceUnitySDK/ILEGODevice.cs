/*
 * A hub as the app sees it: identity, state, battery, button and the services on it.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGODevice
    {
        string DeviceID { get; }
        string DeviceName { get; }
        DeviceState State { get; set; }
        LEGODeviceInfo DeviceInfo { get; }
        bool ButtonPressed { get; }
        int BatteryLevel { get; }
        bool LowVoltage { get; }
        LEGOService[] Services { get; }
        LEGOService[] ExternalServices { get; }
        ILEGOService FindService(string connectID);
        void AddService(LEGOService service);
        void RemoveService(string connectID);
        /// <summary>
        /// LEGODevice keeps its old value for each field the container leaves at -1 or null.
        /// </summary>
        void UpdateDeviceData(DeviceContainer deviceContainer);
    }
}
