/*
 * Base model for one service of a device. It reads its connection info from the JSON it is built
 * from, holds the latest input format and value data, and notifies registered delegates.
 * CreateLEGOService picks the subclass from ConnectInfo's IOType and falls back to this class for
 * other types. UpdateServiceData merges a ServiceData snapshot, while each DidUpdate method
 * replaces one top-level value and passes the old and new values on. Subclasses add their own
 * values the same way and notify through TellDelegates, which reaches only delegates of the
 * requested interface.
 */
using System;
using System.Collections.Generic;

namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// A service of a hub (a motor, sensor, light...), built from JSON such as
    /// {"DeviceID":"D1","ConnectInfo":{"ConnectID":"1","Type":"Motor","PortID":0}}. Its values come
    /// at the top level of the DidUpdate messages and under ServiceData in UpdateServiceData, where
    /// a value left out keeps the old one.
    /// </summary>
    public class LEGOService : ILEGOServiceExtended
    {
        /// <summary>
        /// Shared with subclasses. RegisterDelegate keeps it free of duplicates, and each
        /// notification filters it by interface.
        /// </summary>
        protected List<ILEGOServiceDelegate> _delegates = new List<ILEGOServiceDelegate>();

        public LEGOConnectInfo ConnectInfo { get; private set; }
        public ILEGODevice Device { get; private set; }
        public IOType ioType { get; private set; }
        public LEGOInputFormat InputFormat { get; private set; }
        public string ValueData { get; private set; }

        public LEGOService(JSONNode jsonData, ILEGODevice legoDevice)
        {
            Device = legoDevice;
            ConnectInfo = ReadConnectInfo(jsonData);
            // Copied once from ConnectInfo. Neither property is reassigned after construction,
            // since both setters are private.
            ioType = ConnectInfo.IOType;
        }

        /// <summary>
        /// Builds the subclass that the JSON's ConnectInfo.Type names.
        /// </summary>
        public static LEGOService CreateLEGOService(JSONNode jsonData, ILEGODevice legoDevice)
        {
            // ConnectInfo is parsed here and again in the constructor. A message without
            // ConnectInfo gets a default object, so the switch still has an IOType to test.
            switch (ReadConnectInfo(jsonData).IOType)
            {
                case IOType.LEIOTypeMotor:
                    return new LEGOMotor(jsonData, legoDevice);
                case IOType.LEIOTypeCurrentSensor:
                    return new LEGOCurrentSensor(jsonData, legoDevice);
                case IOType.LEIOTypeVoltageSensor:
                    return new LEGOVoltageSensor(jsonData, legoDevice);
                case IOType.LEIOTypeRGBLight:
                    return new LEGORGBLight(jsonData, legoDevice);
                case IOType.LEIOTypeMotionSensor:
                    return new LEGOMotionSensor(jsonData, legoDevice);
                case IOType.LEIOTypeTiltSensor:
                    return new LEGOTiltSensor(jsonData, legoDevice);
                default:
                    return new LEGOService(jsonData, legoDevice);
            }
        }

        private static LEGOConnectInfo ReadConnectInfo(JSONNode jsonData)
        {
            JSONNode connectInfo = jsonData.GetDictionary().GetNode("ConnectInfo");
            // Returning an empty object instead of null lets the constructor read IOType without a
            // null check.
            return connectInfo == null ? new LEGOConnectInfo() : connectInfo.Token.ToObject<LEGOConnectInfo>();
        }

        public void RegisterDelegate(ILEGOServiceDelegate serviceDelegate)
        {
            // A second registration of the same delegate is ignored, so it is told of each change
            // once.
            if (!_delegates.Contains(serviceDelegate))
            {
                _delegates.Add(serviceDelegate);
            }
        }

        public void UnregisterDelegate(ILEGOServiceDelegate serviceDelegate)
        {
            // Removing a delegate that was never registered leaves the list unchanged.
            _delegates.Remove(serviceDelegate);
        }

        public virtual void UpdateServiceData(JSONNode jsonData)
        {
            // The ?. and ?? pair keeps the current value when ServiceData or the key is absent.
            // For example, a snapshot holding only ValueData leaves InputFormat as it was.
            InputFormat = ServiceDataValue(jsonData, "InputFormat")?.Token.ToObject<LEGOInputFormat>() ?? InputFormat;
            ValueData = ServiceDataValue(jsonData, "ValueData")?.GetString() ?? ValueData;
        }

        public void DidUpdateInputFormat(JSONNode jsonData)
        {
            // The old value is captured before overwriting so that delegates receive both values.
            LEGOInputFormat oldInputFormat = InputFormat;
            InputFormat = jsonData.GetDictionary().GetNode("InputFormat").Token.ToObject<LEGOInputFormat>();
            TellDelegates<ILEGOServiceDelegate>(serviceDelegate => serviceDelegate.DidUpdateInputFormat(this, oldInputFormat, InputFormat));
        }

        public void DidUpdateValueData(JSONNode jsonData)
        {
            string oldValueData = ValueData;
            ValueData = jsonData.GetDictionary().GetNode("ValueData").GetString();
            TellDelegates<ILEGOServiceDelegate>(serviceDelegate => serviceDelegate.DidUpdateValueData(this, oldValueData, ValueData));
        }

        /// <summary>
        /// The value under the key in the message's ServiceData, or null.
        /// </summary>
        protected static JSONNode ServiceDataValue(JSONNode jsonData, string key)
        {
            JSONNode serviceData = jsonData.GetDictionary().GetNode("ServiceData");
            // Null means either no ServiceData or no such key, and callers read both as "keep the
            // current value".
            return serviceData == null ? null : serviceData.GetDictionary().GetNode(key);
        }

        protected void TellDelegates<T>(Action<T> tell)
        {
            // OfType copies the matching delegates into a new list, so a delegate that unregisters
            // while being told does not disturb the loop.
            _delegates.OfType<T>().ForEach(tell);
        }
    }
}
