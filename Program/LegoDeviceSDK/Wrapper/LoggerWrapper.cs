namespace LegoDeviceSDK.Wrapper
{
    /// <summary>
    /// Defines the methods that are specific to the Logger.
    /// </summary>
    public interface ILoggerWrapper
    {
        void SetLogLevel(int level);
    }

    /// <summary>
    /// Implements the Methods that the Unity Script can call on the Logger.
    /// </summary>
    public class LoggerWrapper : ILoggerWrapper
    {
        /// <summary>
        /// Any int is accepted, including negatives. No range is enforced and no level is stored.
        /// </summary>
        public void SetLogLevel(int level)
        {
            
        }
    }
}
