/*
 * Receives JSON strings from the native layer, parses each one, looks up the addressed service
 * through the LEGODeviceManager cached in Awake, and passes the parsed node to that service's
 * matching update method. The general callbacks cast the found service to LEGOService, while the
 * callbacks for a specific sensor or light type use `as`, so they skip services of other types.
 * Awake must run before any callback, because every lookup goes through the cached manager.
 */
using UnityEngine;
using JSONObject = System.Collections.Generic.Dictionary<string, JSONNode>;

namespace LEGODeviceUnitySDK
{
    // Handles all LEGOService callbacks including service updates and sensor value updates.
    public class LEGOServiceCallbacks : MonoBehaviour, ILEGOServiceNativeDelegate
    {
        private LEGODeviceManager _deviceManager;

        // Use this for initialization
        void Awake()
        {
            // The manager is taken only from this same GameObject; `as` leaves the field null if
            // that component is absent.
            _deviceManager = gameObject.GetComponent(typeof(LEGODeviceManager)) as LEGODeviceManager;
            if (_deviceManager == null)
            {
                // Awake only logs here and does not stop, so the field stays null and every later
                // callback reaches FindLegoService with no manager.
                Debug.LogError("Failed to obtain a reference to LEGODeviceManager from LEGOServiceCallbacks");
            }
        }

        public void LEServiceUpdateServiceData(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            // A direct cast passes a null lookup result through, and `?.` then skips the update. A
            // found service that is not a LEGOService throws here instead of being skipped.
            var legoService = (LEGOService)FindLegoService(jsonNode);
            legoService?.UpdateServiceData(jsonNode);
        }

        public void LEServiceDidUpdateInputFormat(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoService = (LEGOService)FindLegoService(jsonNode);
            legoService?.DidUpdateInputFormat(jsonNode);
        }

        public void LEServiceDidUpdateValueData(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoService = (LEGOService)FindLegoService(jsonNode);
            legoService?.DidUpdateValueData(jsonNode);
        }

        public void LERGBLightDidUpdateColor(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            // `as` yields null both when no service matches and when the match is another kind of
            // service, so in either case the color update is dropped.
            var legoRgbLight = FindLegoService(jsonNode) as LEGORGBLight;
            legoRgbLight?.DidUpdateColor(jsonNode);
        }

        public void LERGBLightDidUpdateColorIndex(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoRgbLight = FindLegoService(jsonNode) as LEGORGBLight;
            legoRgbLight?.DidUpdateColorIndex(jsonNode);
        }

        public void LEMotionSensorDidUpdateCount(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoMotionSensor = FindLegoService(jsonNode) as LEGOMotionSensor;
            legoMotionSensor?.DidUpdateCount(jsonNode);
        }

        public void LEMotionSensorDidUpdateDistance(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoMotionSensor = FindLegoService(jsonNode) as LEGOMotionSensor;
            legoMotionSensor?.DidUpdateDistance(jsonNode);
        }

        public void LECurrentSensorDidUpdateMilliAmp(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoCurrentSensor = FindLegoService(jsonNode) as LEGOCurrentSensor;
            legoCurrentSensor?.DidUpdateMilliAmp(jsonNode);
        }

        public void LETiltSensorDidUpdateDirection(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoTiltSensor = FindLegoService(jsonNode) as LEGOTiltSensor;
            legoTiltSensor?.DidUpdateDirection(jsonNode);
        }

        public void LETiltSensorDidUpdateCrash(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoTiltSensor = FindLegoService(jsonNode) as LEGOTiltSensor;
            legoTiltSensor?.DidUpdateCrash(jsonNode);
        }

        public void LETiltSensorDidUpdateAngle(string jsonData)
        {
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoTiltSensor = FindLegoService(jsonNode) as LEGOTiltSensor;
            legoTiltSensor?.DidUpdateAngle(jsonNode);
        }

        public void LEVoltageSensorDidUpdateMilliVolts(string jsonData)
        {
            // This is the same parse, find and dispatch path as the other typed callbacks. Only a
            // LEGOVoltageSensor receives the new millivolt value.
            var jsonNode = JSONSerializer.ParseJSON(jsonData);
            var legoVoltageSensor = FindLegoService(jsonNode) as LEGOVoltageSensor;
            legoVoltageSensor?.DidUpdateMilliVolts(jsonNode);
        }

        /// <summary>
        /// All callbacks share this single lookup. The rule for which service the JSON node
        /// addresses belongs to the device manager.
        /// </summary>
        private ILEGOService FindLegoService(JSONNode jsonNode)
        {
            return _deviceManager.FindLegoService(jsonNode);
        }
    }
}
