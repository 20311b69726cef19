/*
 * Callback to which a UDP messenger hands the bytes it receives.
 */
namespace Messaging
{
    public interface IUDPMessengerDelegate
    {
        void DidReceiveData(byte[] data);
    }
}
