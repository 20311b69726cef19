/*
 * Holds one hub's state and its services, kept one per ConnectID. UpdateDeviceData merges a
 * DeviceContainer into the fields, while AddService and RemoveService change the service list.
 * Services and ExternalServices build a new array on each read, so callers cannot change the list
 * through them.
 */
using System.Collections.Generic;

namespace LEGODeviceUnitySDK
{
    public class LEGODevice : ILEGODevice
    {
        /// <summary>
        /// At most one entry per ConnectID, because AddService removes any match before adding.
        /// </summary>
        private List<LEGOService> _services = new List<LEGOService>();

        public string DeviceID { get; private set; }
        public string DeviceName { get; private set; }
        public DeviceState State { get; set; }
        public LEGODeviceInfo DeviceInfo { get; private set; } = new LEGODeviceInfo();
        public bool ButtonPressed { get; private set; }
        /// <summary>
        /// -1 until a container reports a level, the same -1 the container uses for no value.
        /// </summary>
        public int BatteryLevel { get; private set; } = -1;
        public bool LowVoltage { get; private set; }

        public LEGODevice(string deviceID)
        {
            DeviceID = deviceID;
        }

        public LEGOService[] Services
        {
            get { return _services.ToArray(); }
        }

        /// <summary>
        /// The services plugged into the hub's ports, ordered by port.
        /// </summary>
        public LEGOService[] ExternalServices
        {
            get
            {
                List<LEGOService> externalServices = _services.FindAll(service => service.ConnectInfo.IsExternal);
                // Built-in services (PortID -1) are already filtered out; services on ports 2 and
                // 0 come out as port 0, then port 2.
                externalServices.Sort((a, b) => a.ConnectInfo.PortID.CompareTo(b.ConnectInfo.PortID));
                return externalServices.ToArray();
            }
        }

        public ILEGOService FindService(string connectID)
        {
            // Returns null when no service has that ConnectID.
            return _services.Find(service => service.ConnectInfo.ConnectID == connectID);
        }

        /// <summary>
        /// A service with the same ConnectID is replaced.
        /// </summary>
        public void AddService(LEGOService service)
        {
            // Removing first keeps ConnectIDs unique; the new service goes to the end of the list.
            RemoveService(service.ConnectInfo.ConnectID);
            _services.Add(service);
        }

        public void RemoveService(string connectID)
        {
            _services.RemoveAll(service => service.ConnectInfo.ConnectID == connectID);
        }

        /// <summary>
        /// Takes the container's values; those it leaves out (-1 or null) keep the old value. Its
        /// ConnectedState and ConnectingState are DeviceState numbers, ConnectingState applied last.
        /// </summary>
        public void UpdateDeviceData(DeviceContainer deviceContainer)
        {
            DeviceName = deviceContainer.DeviceName ?? DeviceName;
            DeviceInfo = deviceContainer.DeviceInfo ?? DeviceInfo;
            BatteryLevel = deviceContainer.BatteryLevel != -1 ? deviceContainer.BatteryLevel : BatteryLevel;
            State = deviceContainer.ConnectedState != -1 ? (DeviceState)deviceContainer.ConnectedState : State;
            // When both states are given, ConnectingState wins: ConnectedState 4 with
            // ConnectingState 2 leaves State as Connecting.
            State = deviceContainer.ConnectingState != -1 ? (DeviceState)deviceContainer.ConnectingState : State;
            // These two booleans have no value meaning "left out", so every update overwrites
            // them.
            ButtonPressed = deviceContainer.ButtonPressed;
            LowVoltage = deviceContainer.LowVoltageState;
        }
    }
}
