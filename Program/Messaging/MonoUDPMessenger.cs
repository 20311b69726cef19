/*
 * Implements IUDPMessenger with two UdpClient sockets: one bound to the receive port on all
 * interfaces that listens through a chain of asynchronous receives, and one that broadcasts
 * outgoing data to the same port. Each received datagram is passed to the delegate on the thread
 * that completes the receive, before the next receive is started. Close clears the receiver
 * reference before closing it, which ends the receive chain.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Messaging
{
    public class MonoUDPMessenger : IUDPMessenger
    {
        /// <summary>
        /// Passed by reference to EndReceive, which overwrites it with each sender's address; the
        /// broadcast value set in Initialize is only its starting value.
        /// </summary>
        private IPEndPoint		ReceiveEndPoint;			// iPEndPoint instance

        private UdpClient		ReceiverUdpClient;			// UDP-client instance responsible for receiving messages
        private UdpClient		SenderUdpClient;			// UDP-client instance responsible for sending messages

        private int receivePort;
        private IUDPMessengerDelegate messengerDelegate;

        public void Initialize(int receivePort, IUDPMessengerDelegate messengerDelegate)
        {
            this.receivePort = receivePort;
            this.messengerDelegate = messengerDelegate;
            this.ReceiverUdpClient = new UdpClient ();
            this.SenderUdpClient = new UdpClient ();
            this.ReceiveEndPoint = new IPEndPoint (IPAddress.Broadcast, receivePort);

            // ReuseAddress lets other sockets that also set it bind the same port.
            this.ReceiverUdpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.ReceiverUdpClient.Client.Bind (new IPEndPoint (IPAddress.Any, receivePort));     // after ReuseAddress, or it has no effect
            this.ReceiverUdpClient.EnableBroadcast = true;
            this.SenderUdpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.SenderUdpClient.EnableBroadcast = true;

            StartWatchingForUDPBroadcasts ();
        }

        public void Close()
        {
            UdpClient receiverUdpClient = this.ReceiverUdpClient;
            this.ReceiverUdpClient = null;      // the receive callback that closing completes must not call EndReceive
            if (this.SenderUdpClient != null) {
                this.SenderUdpClient.Close ();
            }
            if (receiverUdpClient != null) {
                receiverUdpClient.Close ();
            }
        }

        public void SendData(byte[] data)
        {
            // The destination is read on every send from the LAN_BROADCAST_ADDRESS environment
            // variable, falling back to 255.255.255.255. A value that is not an IP address makes
            // IPAddress.Parse throw.
            IPEndPoint remoteEndPoint = new IPEndPoint (IPAddress.Parse (Environment.GetEnvironmentVariable ("LAN_BROADCAST_ADDRESS") ?? IPAddress.Broadcast.ToString ()), this.receivePort);
            // The send is asynchronous; SendDataCallback completes it with EndSend.
            this.SenderUdpClient.BeginSend (data, data.Length, remoteEndPoint, SendDataCallback, null);
        }




        // ----------- Designated Event Methods

        private void StartWatchingForUDPBroadcasts()
        {
            if (this.ReceiverUdpClient != null) {
                this.ReceiverUdpClient.BeginReceive (ReceiveDataCallback, null);
            }
        }





        // ----------- CALLBACK FUNCTIONS

        //Gets called during Receive.
        private void ReceiveDataCallback(IAsyncResult ar)
        {
            UdpClient receiverUdpClient = this.ReceiverUdpClient;
            if (receiverUdpClient != null) {
                try {
                    byte[] data = receiverUdpClient.EndReceive(ar, ref this.ReceiveEndPoint);

                    if (this.messengerDelegate != null) {
                        // The delegate runs on the thread pool thread that completed this receive,
                        // so it has to do its own locking, as LANController does.
                        this.messengerDelegate.DidReceiveData (data);
                    }

                    // Keep listening
                    if (this.ReceiverUdpClient != null) {
                        // A new receive is started only if Close has not cleared the field in the
                        // meantime.
                        receiverUdpClient.BeginReceive (ReceiveDataCallback, null);
                    }
                } catch (ObjectDisposedException) {
                    // Close ran on another thread while this receive completed: listening ends
                }
            }
        }


        private void SendDataCallback(IAsyncResult ar)
        {
            if (this.SenderUdpClient != null) {
                this.SenderUdpClient.EndSend (ar);
            }
        }
    }
}
