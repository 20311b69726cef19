/*
 * A service's input settings, passed old and new to ILEGOServiceDelegate.DidUpdateInputFormat.
 */
namespace LEGODeviceUnitySDK
{
    public class LEGOInputFormat
    {
        public int Mode;
        public int Unit;
        public int DeltaInterval;
        public bool NotificationsEnabled;
    }
}
