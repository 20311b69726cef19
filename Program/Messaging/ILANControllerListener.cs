/*
 * Callback for a listener that receives LAN messages as strings.
 */
namespace Messaging
{
    public interface ILANControllerListener
    {
        void DidReceiveLANMessage(string message);
    }
}
