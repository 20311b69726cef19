using LEGODeviceUnitySDK;

namespace LegoDeviceSDK.Wrapper
{
    /// <summary>
    /// The class that exports the LEGODeviceSDK to the game engine.
    /// Contains a reference to all the wrapper classes.
    /// </summary>
    public class LegoDeviceSDK
    {
        public IDeviceManagerWrapper DeviceManagerWrapper { get; private set; }
        public IDeviceWrapper DeviceWrapper { get; private set; }
        public IServiceWrapper ServiceWrapper { get; private set; }
        public ILoggerWrapper LoggerWrapper { get; private set; }

        /// <summary>
        /// Each wrapper is created once here and the setters are private, so every caller shares
        /// these four instances for the life of this object.
        /// </summary>
        public LegoDeviceSDK()
        {
            DeviceManagerWrapper = new DeviceManagerWrapper();
            DeviceWrapper = new DeviceWrapper();
            ServiceWrapper = new ServiceWrapper();
            LoggerWrapper = new LoggerWrapper();
        }
    }
}
