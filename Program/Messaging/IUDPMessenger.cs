/*
 * UDP transport: listen on a port, close, and send raw bytes.
 */
namespace Messaging
{
    public interface IUDPMessenger
    {
        void Initialize(int receivePort, IUDPMessengerDelegate messengerDelegate);

        void Close();

        void SendData(byte[] data);
    }
}
