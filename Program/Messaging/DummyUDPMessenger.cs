/*
 * Satisfies IUDPMessenger with empty methods, so nothing is ever sent, received or closed.
 */
namespace Messaging
{
    public class DummyUDPMessenger : IUDPMessenger
    {
        #region interface methods
        public void Initialize(int receivePort, IUDPMessengerDelegate messengerDelegate) {}

        public void Close() {}

        public void SendData(byte[] data) {}
        #endregion
    }
}
