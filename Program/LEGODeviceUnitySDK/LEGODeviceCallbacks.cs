/*
 * Receives device-level events as JSON strings and routes each one to the matching device held by
 * the LEGODeviceManager on the same GameObject. Service additions and removals are parsed into
 * JSONNode trees and applied to the device's service list. Name, button, battery, voltage and info
 * changes are deserialized into DeviceContainer and applied through UpdateDeviceData.
 * DeviceContainer and LEGODeviceInfo are the plain payload shapes for those updates.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace LEGODeviceUnitySDK
{
    public class LEGODeviceCallbacks : MonoBehaviour, ILEGODeviceNativeDelegate
    {
        private LEGODeviceManager _deviceManager;

        private void Awake()
        {
            // Awake requires a LEGODeviceManager component on the same GameObject, because every
            // handler below looks devices up through it.
            _deviceManager = gameObject.GetComponent(typeof(LEGODeviceManager)) as LEGODeviceManager;
            if (_deviceManager == null)
            {
                Debug.LogError("Failed to obtain a reference to LEGODeviceManager from LEGODeviceCallbacks");
            }
        }

        public void LEDeviceDidAddService(string jsonData)
        {
            var jsonObj = JSONSerializer.ParseJSON(jsonData);

            // The JSONNode lookup logs an error and returns null when DeviceID is absent or
            // unknown. The same node then goes to CreateLEGOService, which builds the service
            // object.
            ILEGODevice device = FindLegoDevice(jsonObj);
            LEGOService service = LEGOService.CreateLEGOService(jsonObj, device);
            Debug.Log("LEDeviceDidAddService with type: " + service.ConnectInfo.Type);
            device.AddService(service);
        }

        public void LEDeviceDidChangeButtonState(string jsonData)
        {
            // The try block logs any exception instead of letting it propagate, such as a
            // malformed payload or an ID the manager does not hold. The battery, voltage and
            // device-info handlers below have no such guard.
            try {
                var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, LEGODeviceManager.settings);
                ILEGODevice device = FindLegoDevice(deviceContainer.DeviceID);
                device.UpdateDeviceData(deviceContainer);
            } catch (Exception e) {
                Debug.Log(e);
            }
        }

        public void LEDeviceDidChangeName(string jsonData)
        {
            try {
                var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, LEGODeviceManager.settings);
                ILEGODevice device = FindLegoDevice(deviceContainer.DeviceID);
                device.UpdateDeviceData(deviceContainer);
            } catch (Exception e) {
                Debug.Log(e);
            }
        }

        public void LEDeviceDidFailToAddServiceWithError(string jsonData)
        {
        }

        public void LEDeviceDidRemoveService(string jsonData)
        {
            var jsonObj = JSONSerializer.ParseJSON(jsonData);
            ILEGODevice device = FindLegoDevice(jsonObj);

            var jsonDic = jsonObj.GetDictionary();

            // Here the connect ID is read from the top level of the payload, not from a nested
            // ConnectInfo object.
            string connectId = jsonDic.GetNode("ConnectID").GetString();
            device.RemoveService(connectId);
        }

        public void LEDeviceDidUpdateBatteryLevel(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, LEGODeviceManager.settings);
            ILEGODevice device = FindLegoDevice(deviceContainer.DeviceID);
            device.UpdateDeviceData(deviceContainer);
        }

        public void LEDeviceDidUpdateLowVoltageState(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, LEGODeviceManager.settings);
            ILEGODevice device = FindLegoDevice(deviceContainer.DeviceID);
            device.UpdateDeviceData(deviceContainer);
        }

        public void LEDeviceDidUpdateDeviceInfo(string jsonData)
        {
            var deviceContainer = JsonConvert.DeserializeObject<DeviceContainer>(jsonData, LEGODeviceManager.settings);
            ILEGODevice device = FindLegoDevice(deviceContainer.DeviceID);
            device.UpdateDeviceData(deviceContainer);
        }

        private ILEGODevice FindLegoDevice(JSONNode jsonNode)
        {
            return _deviceManager.FindLegoDevice(jsonNode);
        }

        private ILEGODevice FindLegoDevice(string deviceID)
        {
            return _deviceManager.FindLegoDevice(deviceID);
        }
    }

    [Serializable]
    public class DeviceContainer
    {
        public LEGODeviceInfo DeviceInfo;
        public string DeviceName;
        /// <summary>
        /// A -1 remains when the payload omits the field or sends null, since
        /// LEGODeviceManager.settings ignores null values. The bool fields default to false, so a
        /// missing value reads the same as false.
        /// </summary>
        public int SupportedFunctions = -1;
        public int LastConnectedNetworkId = -1;
        public int Category = -1;
        public int ConnectingState = -1;
        public int ConnectedState = -1;
        public bool ButtonPressed;
        public bool ButtonState;
        public int BatteryLevel = -1;
        public string DeviceID;
        public bool LowVoltageState;
    }

    [Serializable]
    public class LEGODeviceInfo
    {
        public string FirmwareRevision;
        public string HardwareRevision;
        public string SoftwareRevision;
        public string ManufacturerName;

        /// <summary>
        /// Compares the four revision and maker strings by value. Two nulls in the same field count
        /// as equal, and a null argument gives false.
        /// </summary>
        public bool IsEqual(LEGODeviceInfo deviceInfo)
        {
            if (deviceInfo == null)
            {
                return false;
            }
            return FirmwareRevision == deviceInfo.FirmwareRevision && HardwareRevision == deviceInfo.HardwareRevision && SoftwareRevision == deviceInfo.SoftwareRevision && ManufacturerName == deviceInfo.ManufacturerName;
        }
    }
}
