using Utils;

namespace Messaging
{
    public class UDPMessengerFactory
    {
        // The Chrome app has no UDP sockets, so it gets a messenger that does nothing.
        public IUDPMessenger CreateMessenger()
        {
            if (PlatformDefines.IsChromeApp())
            {
                return new DummyUDPMessenger();
            }
            return new MonoUDPMessenger();
        }
    }
}
