namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// The hub SDK's log levels; the native side receives the number.
    /// </summary>
    public enum LEGOLogLevel
    {
        Verbose = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        None = 5,
    }
}
