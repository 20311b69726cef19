using System;

namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// Where a service sits on its hub, from the ConnectInfo of the service's JSON. Services built
    /// into the hub have no PortID (-1); those plugged into a port of the hub carry its number.
    /// </summary>
    public class LEGOConnectInfo
    {
        public string ConnectID;
        public string Type;
        public int PortID = -1;

        public bool IsExternal { get { return PortID >= 0; } }

        /// <summary>
        /// The IOType that Type names without its LEIOType prefix (e.g. "Motor"), else LEIOTypeGeneric.
        /// </summary>
        public IOType IOType
        {
            get
            {
                IOType ioType;
                return Enum.TryParse("LEIOType" + Type, out ioType) ? ioType : IOType.LEIOTypeGeneric;
            }
        }
    }
}
