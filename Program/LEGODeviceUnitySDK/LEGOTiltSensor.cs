/*
 * Tracks a tilt sensor's lean direction, crash counts and angle from JSON messages.
 * UpdateServiceData merges a ServiceData snapshot and keeps any absent value. Each DidUpdate
 * method replaces one top-level value and passes the old and new values to ILEGOTiltSensorDelegate
 * delegates. Crash and Angle share a single vector reader.
 */
using UnityEngine;

namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// A tilt sensor: the Direction it leans to (a number), Crash counts {"X":..,"Y":..,"Z":..} and
    /// the Angle {"X":..,"Y":..} in degrees.
    /// </summary>
    public class LEGOTiltSensor : LEGOService
    {
        /// <summary>
        /// Numbers as they arrive in Direction. A number outside 0-5 still casts, giving an unnamed
        /// enum value.
        /// </summary>
        public enum TiltDirection
        {
            Neutral = 0,
            Backward = 1,
            Right = 2,
            Left = 3,
            Forward = 4,
            Unknown = 5,
        }

        public TiltDirection Direction { get; private set; }
        public Vector3 Crash { get; private set; }
        public Vector2 Angle { get; private set; }

        public LEGOTiltSensor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) {}

        public override void UpdateServiceData(JSONNode jsonData)
        {
            base.UpdateServiceData(jsonData);
            // The nullable cast keeps the ?? fallback working. A missing Direction keeps the old
            // value, while 2 becomes Right.
            Direction = (TiltDirection?)ServiceDataValue(jsonData, "Direction")?.GetInt() ?? Direction;
            Crash = ReadVector(ServiceDataValue(jsonData, "Crash")) ?? Crash;
            // ReadVector yields a Vector3, which converts implicitly to Vector2, so Z is dropped.
            Angle = ReadVector(ServiceDataValue(jsonData, "Angle")) ?? Angle;
        }

        internal void DidUpdateDirection(JSONNode jsonData)
        {
            TiltDirection oldDirection = Direction;
            Direction = (TiltDirection)jsonData.GetDictionary().GetNode("Direction").GetInt();
            TellDelegates<ILEGOTiltSensorDelegate>(serviceDelegate => serviceDelegate.DidUpdateDirection(this, oldDirection, Direction));
        }

        internal void DidUpdateCrash(JSONNode jsonData)
        {
            Vector3 oldCrash = Crash;
            // The message must carry a Crash object, because a null from ReadVector makes .Value
            // throw.
            Crash = ReadVector(jsonData.GetDictionary().GetNode("Crash")).Value;
            TellDelegates<ILEGOTiltSensorDelegate>(serviceDelegate => serviceDelegate.DidUpdateCrash(this, oldCrash, Crash));
        }

        internal void DidUpdateAngle(JSONNode jsonData)
        {
            Vector2 oldAngle = Angle;
            Angle = ReadVector(jsonData.GetDictionary().GetNode("Angle")).Value;
            TellDelegates<ILEGOTiltSensorDelegate>(serviceDelegate => serviceDelegate.DidUpdateAngle(this, oldAngle, Angle));
        }

        /// <summary>
        /// Reads {"X":..,"Y":..[,"Z":..]} (a missing Z is 0); null when there is no node.
        /// </summary>
        private static Vector3? ReadVector(JSONNode jsonVector)
        {
            var xyz = jsonVector?.GetDictionary();
            // For example, an Angle of {"X":10,"Y":-5} becomes (10, -5, 0) here and (10, -5) once
            // stored.
            return xyz == null ? (Vector3?)null : new Vector3(xyz["X"].GetFloat(), xyz["Y"].GetFloat(), xyz.GetNode("Z")?.GetFloat() ?? 0f);
        }
    }
}
