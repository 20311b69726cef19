/*
 * A service on a hub: where it connects, its device, its IOType, and delegate registration.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOService
    {
        LEGOConnectInfo ConnectInfo { get; }
        ILEGODevice Device { get; }
        IOType ioType { get; }
        void RegisterDelegate(ILEGOServiceDelegate serviceDelegate);
        void UnregisterDelegate(ILEGOServiceDelegate serviceDelegate);
    }
}
