/*
 * Keeps the app's registry of devices, keyed by device ID, and drives the native device library
 * through its imported functions. Native events arrive as JSON strings that are deserialized into
 * DeviceContainer, applied to the stored LEGODevice and then passed to every registered
 * ILEGODeviceManagerDelegate. The static initialized flag gates every native call. Initialize must
 * therefore succeed, normally from Awake, before scanning, connecting or listing devices has any
 * effect. LEGOPlatformUtils installs the message bridge that delivers these event strings from
 * native code to GameObjects by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace LEGODeviceUnitySDK
{
    public class LEGODeviceManager : MonoBehaviour, ILEGODeviceManager, ILEGODeviceManagerNativeDelegate, ILEGOSDKState
    {
        /// <summary>
        /// Holds one LEGODevice per ID. Known devices are updated in place rather than replaced, so
        /// references handed out earlier keep seeing new data.
        /// </summary>
        private Dictionary<string, LEGODevice> _legoDevicesDict = new Dictionary<string, LEGODevice>();
        private List<ILEGODeviceManagerDelegate> _delegates = new List<ILEGODeviceManagerDelegate>();
        /// <summary>
        /// Set only by AllDevices on the Chrome app platform.
        /// </summary>
        private Action allDeviceCallbackAction = null;

        #region Library Imports
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGODeviceManager_scan();
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGODeviceManager_stopScanning();
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGODeviceManager_connectToDevice(string legoDeviceID);
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGODeviceManager_disconnectDevice(string legoDeviceID);
        [DllImport("LEGODevice-OSX")]
        private static extern string LEGODeviceManager_allDevices();
        #endregion

        public ILEGODevice[] Devices
        {
            get
            {
                // Returns a new array on each call, so callers may hold or iterate it while the
                // dictionary changes.
                return new List<LEGODevice>(_legoDevicesDict.Values).ToArray();
            }
        }
        
        /// <summary>
        /// Shared by every deserialization here and in LEGODeviceCallbacks. JSON properties with no
        /// matching field are skipped, and null values leave the field's initializer in place; for
        /// example, a null BatteryLevel stays -1.
        /// </summary>
        public static JsonSerializerSettings settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static bool Initialize()
        {
            // Platform setup runs only while the flag is false. After a failed check it is retried
            // on the next call, and after success later calls just return true.
            if (!initialized)
            {
                LEGOPlatformUtils.Initialize();
                initialized = LEGOPlatformUtils.SDKStatus == LEGOSDKStatus.Ok;
            }
            return initialized;
        }

        public static void RecheckIfInitialized()
        {
            // Re-reads the status without calling LEGOPlatformUtils.Initialize again, so it can
            // also turn the flag back off.
            initialized = LEGOPlatformUtils.SDKStatus == LEGOSDKStatus.Ok;
        }
        private static bool initialized = false;

        public void Awake()
        {
            Initialize();
        }

        public void Update()
        {
            if (initialized)
            {
                LEGOPlatformUtils.Update();
            }
        }

        public void OnApplicationQuit()
        {
            // Scanning is stopped while the flag still reads initialized, before the platform is
            // disposed.
            StopScanning();

            if (initialized) {
                LEGOPlatformUtils.Dispose();
            }
        }

        private void OnApplicationPause(bool paused)
        {
            // Only pausing stops the scan; resuming does not restart it, so Scan has to be called
            // again.
            if (paused) {
                StopScanning();
            }
        }

        public void RegisterDelegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
        {
            // The duplicate check means each delegate gets one call per event, however often it
            // registers. Removing a delegate that was never registered does nothing.
            if (!_delegates.Contains(legoDeviceManagerDelegate))
            {
                _delegates.Add(legoDeviceManagerDelegate);
            }
        }

        public void UnregisterDelegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
        {
            _delegates.Remove(legoDeviceManagerDelegate);
        }

        public ILEGODevice FindLegoDevice(string deviceID)
        {
            // Uses the dictionary indexer, so an unknown ID throws KeyNotFoundException. Every
            // handler below that takes a DeviceContainer relies on this overload and on the device
            // already being registered.
            return _legoDevicesDict[deviceID];
        }

        internal ILEGODevice FindLegoDevice(JSONNode jsonNode)
        {
            // Unlike the string overload, each failed step here logs an error and returns null
            // instead of throwing.
            if (jsonNode == null)
            {
                Debug.LogError("Cannot find LEGO Device, JSON was null");
                return null;
            }
            var jsonDic = jsonNode.GetDictionary();
            if (jsonDic == null)
            {
                Debug.LogError("Could not get dictionary from JSON; " + jsonNode);
                return null;
            }
            if (!jsonDic.ContainsKey("DeviceID"))
            {
                Debug.LogError("Could not find DeviceID in JSON: " + jsonNode.GetString());
                return null;
            }
            string deviceID = jsonDic["DeviceID"].GetString();
            if (!_legoDevicesDict.ContainsKey(deviceID))
            {
                Debug.LogError("Could not find device with ID: " + deviceID);
                return null;
            }
            return _legoDevicesDict[deviceID];
        }

        internal ILEGOServiceExtended FindLegoService(JSONNode jsonNode)
        {
            var jsonDic = jsonNode.GetDictionary();
            string deviceId = jsonDic.GetNode("DeviceID").GetString();
            // The connect ID may come nested in a ConnectInfo object or at the top level of the
            // payload; ConnectInfo wins when both are present.
            string connectID = "";
            if(jsonDic.ContainsKey("ConnectInfo"))
            {
                connectID = jsonDic["ConnectInfo"].GetDictionary().GetNode("ConnectID").GetString();
            }
            else
            {
                connectID = jsonDic.GetNode("ConnectID").GetString();
            }
            // An unknown device ID throws from the string lookup. A service that does not
            // implement ILEGOServiceExtended comes back as null from the as cast.
            return (FindLegoDevice(deviceId).FindService(connectID) as ILEGOServiceExtended);
        }

        public List<ILEGODevice> DevicesInState(DeviceState deviceState)
        {
            List<ILEGODevice> devicesInState = new List<ILEGODevice>();
            // Iterates the Devices snapshot and casts each entry to LEGODevice, which holds
            // because the dictionary stores only LEGODevice values.
            foreach (LEGODevice legoDevice in Devices)
            {
                if (legoDevice.State == deviceState)
                {
                    devicesInState.Add(legoDevice);
                }
            }
            return devicesInState;
        }

        public void Scan()
        {
            if (initialized)
            {
                // The analytics event is queued before the native scan starts, and only when the
                // flag is set.
                AnalyticsLogger.Instance.AddAdobeLoggerAction(delegate
                {
                    AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.RobotConnectionSearch();
                });

                Debug.Log("LEGODeviceManager :: Starting BLE scan");
                LEGODeviceManager_scan();
            }
        }

        public void StopScanning()
        {
            if (initialized)
            {
                Debug.Log("LEGODeviceManager :: Stopping BLE scan");
                LEGODeviceManager_stopScanning();
            }
        }

        public void ConnectToDevice(ILEGODevice legoDevice)
        {
            ConnectToDevice(legoDevice.DeviceID);
        }

        public void ConnectToDevice(string legoDeviceID)
        {
            if (initialized)
            {
                LEGODeviceManager_connectToDevice(legoDeviceID);
            }
        }

        public void DisconnectDevice(ILEGODevice legoDevice)
        {
            DisconnectDevice(legoDevice.DeviceID);
        }

        public void DisconnectDevice(string legoDeviceID)
        {
            // Disconnecting is skipped entirely in the Editor, even when initialized.
            if (initialized && !Utils.PlatformDefines.IsEditor())
            {
                LEGODeviceManager_disconnectDevice(legoDeviceID);
            }
        }


        public void AllDevices(Action action)
        {
            // When not initialized, neither the device list nor the action is touched.
            if (!initialized) return;
            // On the Chrome app platform the action is stored, and neither the list update nor the
            // action runs in this call. Elsewhere the string returned by the native call is
            // applied at once, and the action runs after the registry is current.
            if (Utils.PlatformDefines.IsChromeApp())
            {
                allDeviceCallbackAction = action;
            }
            string jsonString = LEGODeviceManager_allDevices();
            if (!Utils.PlatformDefines.IsChromeApp())
            {
                UpdateAllDevices(jsonString);
                action();
            }
        }

        public void SetUnpairApproval(string legoDeviceID, bool approve)
        {
        }

        private void UpdateAllDevices(string jsonData)
        {
            // Reconciles the registry with a full device list. For example, stored A and B with an
            // incoming list of B and C adds C, updates B in place and removes A. A null result is
            // treated as an empty list, which removes every device.
            var allDevices = JsonConvert.DeserializeObject<DeviceContainer[]>(jsonData, settings);
            if (allDevices == null)
            {
                allDevices = new DeviceContainer[0];
            }
            List<string> allDeviceIDs = new List<string>();

            foreach (DeviceContainer device in allDevices)
            {
                // A new LEGODevice is built for each entry but kept only when its ID is new.
                // Otherwise the stored instance is updated, so existing references stay current.
                LEGODevice legoDevice = new LEGODevice(device.DeviceID);
                allDeviceIDs.Add(legoDevice.DeviceID);
                if (!_legoDevicesDict.ContainsKey(legoDevice.DeviceID))
                {
                    _legoDevicesDict.Add(legoDevice.DeviceID, legoDevice);
                }
                else
                {
                    legoDevice = _legoDevicesDict[legoDevice.DeviceID];
                }
                legoDevice.UpdateDeviceData(device);
            }
            // Stale IDs are collected first and removed afterwards, because removing from a
            // Dictionary while enumerating its Keys throws InvalidOperationException.
            List<string> staleIDS = new List<string>();
            foreach (string deviceId in _legoDevicesDict.Keys)
            {
                if (!allDeviceIDs.Contains(deviceId))
                {
                    staleIDS.Add(deviceId);
                }
            }

            foreach (string staleID in staleIDS)
            {
                _legoDevicesDict.Remove(staleID);
            }
        }

        public void LEDeviceManagerDeviceDidAppear(string jsonData)
        {
            // The one event handler that registers a device: an unknown ID is added and a known
            // one is reused. The data is applied before any delegate hears of it.
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            var legoDevice = new LEGODevice(deviceContainer.DeviceID);
            if (!_legoDevicesDict.ContainsKey(legoDevice.DeviceID))
            {
                _legoDevicesDict.Add(legoDevice.DeviceID, legoDevice);
            }
            else
            {
                legoDevice = _legoDevicesDict[legoDevice.DeviceID];
            }
            legoDevice.UpdateDeviceData(deviceContainer);
            _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
            {
                legoDeviceManagerDelegate.DeviceDidAppear(legoDevice);
            });
        }

        public void LEDeviceManagerDeviceDidDisappear(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            // Disappearing does not remove the device from the registry. It stays until
            // UpdateAllDevices drops it or OnSDKDisappeared clears everything.
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            legoDevice.UpdateDeviceData(deviceContainer);
            _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
            {
                legoDeviceManagerDelegate.DeviceDidDisappear(legoDevice);
            });
        }

        public void LEDeviceManagerDidDisconnectFromDevice(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            legoDevice.UpdateDeviceData(deviceContainer);
            _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
            {
                legoDeviceManagerDelegate.DidDisconnectFromDevice(legoDevice);
            });

            AnalyticsLogger.Instance.AddAdobeLoggerAction(delegate
            {
                AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.RobotConnectionDisconnect();
            });
        }

        public void LEDeviceManagerDidFailToConnectToDevice(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            legoDevice.UpdateDeviceData(deviceContainer);
            _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
            {
                legoDeviceManagerDelegate.DidFailToConnectToDevice(legoDevice);
            });

            AnalyticsLogger.Instance.AddAdobeLoggerAction(delegate
            {
                AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.RobotConnectionFailed();
            });
        }

        public void LEDeviceManagerDidFinishInterrogatingDevice(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            // Delegates are told the device is connected only once interrogation finishes, not
            // when connecting starts.
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            legoDevice.UpdateDeviceData(deviceContainer);
            _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate)
            {
                legoDeviceManagerDelegate.DidConnectoToDevice(legoDevice);
            });

            AnalyticsLogger.Instance.AddAdobeLoggerAction(delegate
            {
                // Maps each external service's position to a hardware kind. Unmatched IO types are
                // skipped, so keys can have gaps; for example, Motor, another type, TiltSensor
                // gives {0: Motor, 2: TiltSensor}.
                Dictionary<int, LEGO.Tracking.Interfaces.Hardware> positionHardware = new Dictionary<int, LEGO.Tracking.Interfaces.Hardware>();
                for (int i = 0; i < legoDevice.ExternalServices.Length; i++)
                {
                    LEGOService service = legoDevice.ExternalServices[i];
                    switch (service.ioType)
                    {
                        case LEGODeviceUnitySDK.IOType.LEIOTypeMotionSensor:
                            positionHardware.Add(i, LEGO.Tracking.Interfaces.Hardware.MotionSensor);
                            break;
                        case LEGODeviceUnitySDK.IOType.LEIOTypeMotor:
                            positionHardware.Add(i, LEGO.Tracking.Interfaces.Hardware.Motor);
                            break;
                        case LEGODeviceUnitySDK.IOType.LEIOTypeTiltSensor:
                            positionHardware.Add(i, LEGO.Tracking.Interfaces.Hardware.TiltSensor);
                            break;
                        default:
                            break;
                    }
                }
                // The closure reads legoDevice's services and firmware revision at the time the
                // action runs.
                AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.RobotConnected(legoDevice.DeviceInfo.FirmwareRevision, positionHardware);
            });
        }

        public void LEDeviceManagerDidStartInterrogatingDevice(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            legoDevice.UpdateDeviceData(deviceContainer);
        }

        public void LEDeviceManagerWillStartConnectingToDevice(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            // Only the state is set here. The payload is used just to find the device and is not
            // applied to it.
            legoDevice.State = DeviceState.Connecting;
        }

        public void LEDeviceManagerDidChangeDeviceConnectingState(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, settings);
            ILEGODevice legoDevice = FindLegoDevice(deviceContainer.DeviceID);
            legoDevice.UpdateDeviceData(deviceContainer);
        }

        public void OnSDKDisappeared()
        {
            Debug.LogError("OnSDKDisappeared");
            // For each device, every delegate hears DeviceDidDisappear before any hears
            // DidDisconnectFromDevice. This happens before the registry is emptied, so the devices
            // are still listed while delegates run.
            foreach (var legoDevice in _legoDevicesDict.Values) {
                _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate) {
                    legoDeviceManagerDelegate.DeviceDidDisappear(legoDevice);
                });
                _delegates.ForEach(delegate(ILEGODeviceManagerDelegate legoDeviceManagerDelegate) {
                    legoDeviceManagerDelegate.DidDisconnectFromDevice(legoDevice);
                });
            }

            UpdateAllDevices("");
            // Clearing after UpdateAllDevices leaves the registry empty, however the empty input
            // is deserialized.
            _legoDevicesDict.Clear();
        }
    }

    public class LEGOLogger : ILEGOLogger
    {
        #region LibraryImports
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGOLogger_setLogLevel(int level);
        #endregion

        public void SetLogLevel(LEGOLogLevel level)
        {
            // The log level reaches the native library as the enum's integer value.
            LEGOLogger_setLogLevel((int)level);
        }
    }

    /// <summary>
    /// Static holder for the SDK status and the OSX message bridge. Initialize installs the native
    /// callback first and then sets the status that LEGODeviceManager reads.
    /// </summary>
    static class LEGOPlatformUtils
    {
        private static LEGOSDKStatus sdkStatus;

        public static LEGOSDKStatus SDKStatus
        {
            get
            {
                return sdkStatus;
            }
        }

        public static void Initialize()
        {
            OSX.Initialize();
            UpdateSDKStatus();
        }

        public static void Update()
        {
        }

        public static void Dispose()
        {
        }

        public static void UpdateSDKStatus()
        {
            // Sets Ok unconditionally, so LEGODeviceManager.Initialize reports success once this
            // has run.
            sdkStatus = LEGOSDKStatus.Ok;
        }

        public static class OSX
        {
            /// <summary>
            /// Only successful finds are cached, so a missing object is searched for again on the
            /// next message. A cached GameObject that is later destroyed is looked up again.
            /// </summary>
            private static Dictionary<string, GameObject> gameObjects = new Dictionary<string, GameObject>();

            /// <summary>
            /// Native code calls this with three string pointers: the target GameObject name, the
            /// name of the method to invoke and that method's single argument.
            /// </summary>
            private delegate void UnityMessageDelegate(IntPtr objectName, IntPtr commandName, IntPtr commandData);
            private static UnityMessageDelegate messageCallback;

            #region LibraryImports
            [DllImport("LEGODevice-OSX", CallingConvention = CallingConvention.Cdecl)]
            private static extern void LEGODeviceSDK_setOSXUnityMessageCallback([MarshalAs(UnmanagedType.FunctionPtr)] UnityMessageDelegate messageCallback);
            #endregion

            public static void Initialize()
            {
                // Storing the delegate in the static field keeps it reachable, so the garbage
                // collector cannot reclaim it while the native side still holds the function
                // pointer.
                LEGODeviceSDK_setOSXUnityMessageCallback(messageCallback = delegate(IntPtr objectName, IntPtr commandName, IntPtr commandData)
                {
                    string objectString = Marshal.PtrToStringAuto(objectName);
                    string commandString = Marshal.PtrToStringAuto(commandName);
                    string dataString = Marshal.PtrToStringAuto(commandData);

                    // Unity's overloaded equality makes a destroyed cached object compare equal to
                    // null, which sends a stale entry back to GameObject.Find.
                    if (!gameObjects.TryGetValue(objectString, out GameObject gameObject) || gameObject == null)
                    {
                        gameObject = GameObject.Find(objectString);

                        if (gameObject != null)
                        {
                            gameObjects[objectString] = gameObject;
                        }
                    }

                    // A name that matches no active GameObject drops the message without notice.
                    // Otherwise SendMessage calls the named method, with the data string as its
                    // one argument, on the object's components.
                    if (gameObject != null)
                    {
                        gameObject.SendMessage(commandString, dataString);
                    }
                });
            }
        }
    }
} // namespace LEGODeviceUnitySDK
