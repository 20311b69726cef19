using Newtonsoft.Json.Linq;
using UnityEngine;
using JSONObject = System.Collections.Generic.Dictionary<string, JSONNode>;
namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// Internal representation of a "Voltage Sensor" service
    /// This is used by the LeDevice to manage the LEService exposed by the hardware
    /// </summary>
    public class LEGOVoltageSensor : LEGOService
    {
        /// <summary>
        /// Publically accessable property that exposes the voltage in millivolts currently reported by the voltage sensor
        /// </summary>
        public float MilliVolts { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LEGOVoltageSensor"/> class.
        /// </summary>
        /// <param name="jsonData">Json data.</param>
        /// <param name="legoDevice">Lego device.</param>
        public LEGOVoltageSensor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice)
        {
        }

        /// <summary>
        /// Overrides LEGOService.UpdateServiceData
        /// </summary>
        public override void UpdateServiceData(JSONNode jsonData)
        {
            // Base fields are refreshed first, and then MilliVolts is taken from the nested
            // ServiceData object.
            base.UpdateServiceData(jsonData);

            var jsonDic = jsonData.GetDictionary();
            // Without a ServiceData entry, the previous MilliVolts value is kept.
            if (jsonDic.ContainsKey("ServiceData"))
            {
                var serviceData = jsonDic["ServiceData"].GetDictionary();
                MilliVolts = JSONNodeUtil.GetNode("MilliVolts", serviceData).GetFloat();

            }
        }

        /// <summary>
        /// Internal method called when the hardware has updated it's voltage
        /// Any delagets will be informed
        /// </summary>
        /// <param name="jsonData">Json data.</param>
        internal void DidUpdateMilliVolts(JSONNode jsonData)
        {
            var jsonDic = jsonData.GetDictionary();
            var milliVolts = JSONNodeUtil.GetNode("MilliVolts", jsonDic).GetFloat();
            // The prior reading is kept so listeners get both values, for example an old value of
            // 3900 and a new one of 4100.
            var oldMilliVolts = MilliVolts;
            MilliVolts = milliVolts;

            // Only delegates implementing ILEGOVoltageSensorDelegate are called, and they are
            // called on every message, even when the value is unchanged.
            _delegates.OfType<ILEGOVoltageSensorDelegate>().ForEach((ILEGOVoltageSensorDelegate serviceDelegate) =>
            {
                serviceDelegate.DidUpdateMilliVolts(this, oldMilliVolts, MilliVolts);
            });
        }
    }
}
