/*
 * Shares short text messages between app instances on the local network over UDP broadcast,
 * through a lazily created singleton that owns an IUDPMessenger. Each outgoing message is wrapped
 * in JSON with a fresh GUID, a UTC timestamp and the text, and is also delivered locally at once.
 * Incoming packets arrive on the messenger's thread and are parked in receivedPackages by GUID;
 * Tick, called once per frame, hands them to the Listener. The GUID map also drops a sender's own
 * broadcast when it echoes back. Delivery is suppressed for one second after initialization and
 * after each ExecutionWasStopped notification.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

namespace Messaging
{
    // ----------- LAN CONTROLLER
    public class LANController : IUDPMessengerDelegate
    {

        // ----------- public FIELDS
        public const string UdpLanBroadcastMessageKey = "message";
        public const string UdpLanBroadcastTimeStampKey = "timestamp";
        public const string UdpLanBroadcastGuidKey = "guid";
        /// <summary>
        /// Messages reaching NotifyDelegateOnMessage within this many seconds of the stand-still
        /// timestamp are not passed to the listener.
        /// </summary>
        public const int UdpLanBroadcastStopMessageTimeThresholdSeconds = 1;



        // ----------- PRIVATE FIELDS
        private const int ReceivePort = 61557;					// Port to receive data from
        private bool initialized;

        private IUDPMessenger UDPMessenger;

        /// <summary>
        /// Maps GUID to message text. An empty value marks a broadcast this instance sent whose
        /// echo has not arrived yet; Tick never delivers such entries.
        /// </summary>
        private Dictionary<string, string> receivedPackages = new Dictionary<string, string> ();
        /// <summary>
        /// Point from which the one-second delivery pause is measured; it is set on Initialize and
        /// on each ExecutionWasStopped event.
        /// </summary>
        private DateTime standStillUntilTimeStamp;




        // ----------- PUBLIC PROPERTIES

        public ILANControllerListener Listener
        {
            get;
            set;
        }


        // ----------- SINGLETON INITIALIZATION
        private static LANController instance = null;
        public static LANController Instance
        {
            get	{
                if(instance == null){
                    instance = new LANController();
                }
                return instance;
            }
        }




        // ----------- INITIALIZER
        private LANController() 
        {
            // Subscribes before initializing, so the stop event is recorded even if the messenger
            // fails to start.
            NotificationCenter.Instance.ExecutionWasStopped += RecordStandStillUntilTimestamp;
            this.Initialize ();
        }


        // ----------- DESTRUCTOR

        void OnDestroy()
        {
            CloseSockets();
        }

        // When the app is paused (on pause)
        public void Pause()
        {
            CloseSockets();
        }


        // ----------- PUBLIC METHODS

        public void CloseSockets()
        {
            // Clearing initialized lets a later Initialize build a new messenger; until then,
            // SendBroadcastMessage only delivers locally.
            UDPMessenger.Close ();
            this.initialized = false;
        }

        public void Initialize()
        {
            // Repeated calls do nothing once initialized. If the messenger's Initialize throws,
            // the error is logged and initialized stays false, so a later call retries with a new
            // messenger.
            if (!this.initialized) {
                this.standStillUntilTimeStamp = DateTime.Now;
                this.UDPMessenger = new UDPMessengerFactory ().CreateMessenger ();

                try
                {
                    this.UDPMessenger.Initialize(ReceivePort, this);
                    this.initialized = true;
                }
                catch(Exception e)
                {
                    Debug.LogError("UDP messenger initialization failed: " + e);
                }
            }
        }





        // ----------- FRAME BASED


        // Tick, executes once per frame; packets are added on the messenger's receive thread, so the
        // packages are only touched under their lock
        public void Tick()
        {
            lock (this.receivedPackages) {
                if (this.receivedPackages.Count > 0) {

                    List<string> keysToBeRemoved = new List<string> ();
                    foreach (var receivedPackage in receivedPackages) {

                        // Entries with an empty value are this instance's pending broadcasts; they
                        // are left in place for DidReceiveData to remove when the echo arrives.
                        if (receivedPackage.Value != "") {
                            this.NotifyDelegateOnMessage (receivedPackage.Value);
                            keysToBeRemoved.Add (receivedPackage.Key);
                            continue;
                        }
                    }

                    // Removal happens after the loop because a Dictionary cannot be changed while
                    // it is being enumerated.
                    foreach (var keyToBeRemoved in keysToBeRemoved) {
                        this.receivedPackages.Remove (keyToBeRemoved);
                    }
                }
            }
        }


        // ----------- IUDPMessengerDelegate methods

        public void DidReceiveData(byte[] data)
        {
            string receivedString = Encoding.UTF8.GetString(data, 0, data.Length);

            Dictionary<string, JSONNode> message = this.UnmarshallUDPDataPackage (receivedString);
            if (message != null) {
                lock (this.receivedPackages) {
                    // A GUID already present is removed instead of added. For a sender's own
                    // broadcast, this consumes the empty placeholder, so the echo is not delivered
                    // a second time.
                    if (this.receivedPackages.ContainsKey (message [UdpLanBroadcastGuidKey].GetString ())) {
                        this.receivedPackages.Remove (message [UdpLanBroadcastGuidKey].GetString ());
                    } else {
                        this.receivedPackages.Add (message [UdpLanBroadcastGuidKey].GetString (), message [UdpLanBroadcastMessageKey].GetString ());
                    }
                }
            }
        }




        // ----------- PRIVATE METHODS

        private void RecordStandStillUntilTimestamp(object sender, EventArgs e)
        {
            this.standStillUntilTimeStamp = DateTime.Now;
        }

        public void SendBroadcastMessage(string message)
        {
            // Broadcasts only when Unity reports a local area network connection and the messenger
            // has started; otherwise the message is only delivered locally.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && this.initialized) {
                Guid guid = Guid.NewGuid ();
                lock (this.receivedPackages) {
                    // The placeholder is added before sending, so the echo arriving on the receive
                    // thread finds the GUID and removes it.
                    this.receivedPackages.Add (guid.ToString(), "");
                }
                JSONNode marshalledMessage = MarshallUDPDataPackageMessage (message, guid);
                byte[] dataToSend = Encoding.UTF8.GetBytes ( JSONSerializer.JSONNodeToString (marshalledMessage, false) );
                this.UDPMessenger.SendData (dataToSend);
            } else {
                Debug.Log("Throws away LAN message before broadcasting it while not on a WiFi. Broadcasts only on same device");
            }
            // Local delivery happens whether or not the broadcast was sent, subject to the same
            // one-second pause.
            this.NotifyDelegateOnMessage (message);
        }




        /// <summary>
        /// Returns the parsed dictionary only when it has guid, timestamp and message keys;
        /// anything else yields null, which DidReceiveData ignores. The timestamp is checked for
        /// presence but never read.
        /// </summary>
        private Dictionary<string, JSONNode> UnmarshallUDPDataPackage(string data) {
            JSONNode unmarshalledMessage = JSONSerializer.ParseJSON (data);
            if (unmarshalledMessage != null) {
                Dictionary<string, JSONNode> json = unmarshalledMessage.GetDictionary ();
                if (json != null && json.ContainsKey (UdpLanBroadcastGuidKey) && json.ContainsKey(UdpLanBroadcastTimeStampKey) && json.ContainsKey(UdpLanBroadcastMessageKey)) {
                    return json;
                } else {
                    Debug.LogWarning ("Throws away received UDP package while it is malformed - missing expected keys");
                }
            }
            return null;
        }

        private JSONNode MarshallUDPDataPackageMessage(string message, Guid guid) {
            var json = new Dictionary<string, object> () {
                { UdpLanBroadcastGuidKey, guid.ToString () },
                { UdpLanBroadcastTimeStampKey, DateTime.Now.ToUniversalTime ().ToString () },
                { UdpLanBroadcastMessageKey, message }
            };
            JSONNode marshalledMessage = JSONSerializer.ConvertDictionaryToJSONNode (json);
			if (marshalledMessage == null) {
				Debug.LogWarning ("Error marshalling an UDP package");
			}
            return marshalledMessage;
        }

        private void NotifyDelegateOnMessage(string message) {
            // Example: after a stop at 12.0 s, a message at 12.8 s gives 0.8, which is not above
            // 1, so it is dropped; one at 13.2 s is delivered. A gap of exactly one second is
            // still dropped.
            if (DateTime.Now.Subtract (this.standStillUntilTimeStamp).TotalSeconds > UdpLanBroadcastStopMessageTimeThresholdSeconds) {
                if(this.Listener != null)
                {
                    this.Listener.DidReceiveLANMessage(message);
                }
            }
        }
    }
}
