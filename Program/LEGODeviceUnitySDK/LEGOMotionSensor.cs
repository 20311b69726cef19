/*
 * Keeps a motion sensor's Count and Distance. A full service data update sets both quietly and
 * keeps any value the data lacks. DidUpdateCount and DidUpdateDistance each set one value and tell
 * every ILEGOMotionSensorDelegate its old and new value.
 */
namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// A motion sensor: Count of things seen and Distance to the nearest.
    /// </summary>
    public class LEGOMotionSensor : LEGOService
    {
        public int Count { get; private set; }
        public float Distance { get; private set; }

        public LEGOMotionSensor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) {}

        public override void UpdateServiceData(JSONNode jsonData)
        {
            base.UpdateServiceData(jsonData);
            // A null from ServiceDataValue keeps the previous Count; the same holds for Distance
            // below.
            Count = ServiceDataValue(jsonData, "Count")?.GetInt() ?? Count;
            Distance = ServiceDataValue(jsonData, "Distance")?.GetFloat() ?? Distance;
        }

        internal void DidUpdateCount(JSONNode jsonData)
        {
            // Saved before overwriting so the delegates get both values.
            int oldCount = Count;
            // The JSON must be an object with a Count key; otherwise GetDictionary or GetNode
            // yields null and the call throws.
            Count = jsonData.GetDictionary().GetNode("Count").GetInt();
            TellDelegates<ILEGOMotionSensorDelegate>(serviceDelegate => serviceDelegate.DidUpdateCount(this, oldCount, Count));
        }

        internal void DidUpdateDistance(JSONNode jsonData)
        {
            float oldDistance = Distance;
            Distance = jsonData.GetDictionary().GetNode("Distance").GetFloat();
            TellDelegates<ILEGOMotionSensorDelegate>(serviceDelegate => serviceDelegate.DidUpdateDistance(this, oldDistance, Distance));
        }
    }
}
