namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// A hub's connection state. The native messages carry it as a number in ConnectingState or
    /// ConnectedState.
    /// </summary>
    public enum DeviceState
    {
        DisconnectedNotAdvertising = 0,
        DisconnectedAdvertising = 1,
        Connecting = 2,
        Interrogating = 3,
        Connected = 4,
    }
}
