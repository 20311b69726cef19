/*
 * Holds the latest current reading of a sensor service in MilliAmp. UpdateServiceData refreshes it
 * silently from a full service snapshot, while DidUpdateMilliAmp stores a pushed reading and then
 * notifies the registered current-sensor delegates.
 */
using System;

namespace LEGODeviceUnitySDK
{
    public class LEGOCurrentSensor : LEGOService
    {
        public Single MilliAmp { get; private set; }

        public LEGOCurrentSensor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) {}

        public override void UpdateServiceData(JSONNode jsonData)
        {
            base.UpdateServiceData(jsonData);
            var jsonDic = jsonData.GetDictionary();
            if(jsonDic.ContainsKey("ServiceData")) {
                var jsonServiceData = jsonDic["ServiceData"];
                var jsonServiceDataDic = jsonServiceData.GetDictionary();
                MilliAmp = jsonServiceDataDic.GetNode("MilliAmp").GetFloat();
            }
        }

        internal void DidUpdateMilliAmp(JSONNode jsonData)
        {
            var jsonDic = jsonData.GetDictionary();
            Single newMilliAmp = jsonDic.GetNode("MilliAmp").GetFloat();
            // The previous value is kept before it is overwritten so each
            // ILEGOCurrentSensorDelegate receives both; for example, 120 then 150 gives old 120
            // and new 150. OfType skips delegates of other types.
            Single oldMilliAmp = MilliAmp;
            MilliAmp = newMilliAmp;

            _delegates.OfType<ILEGOCurrentSensorDelegate>().ForEach(delegate (ILEGOCurrentSensorDelegate serviceDelegate) {
                serviceDelegate.DidUpdateMilliAmp(this, oldMilliAmp, MilliAmp);
            });
        }
    }
}
