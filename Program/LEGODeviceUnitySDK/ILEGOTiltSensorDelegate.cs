/*
 * Told the old and new value of a tilt sensor's direction, crash vector (Vector3) or angle
 * (Vector2).
 */
using UnityEngine;

namespace LEGODeviceUnitySDK
{
    public interface ILEGOTiltSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateDirection(LEGOTiltSensor tiltSensor, LEGOTiltSensor.TiltDirection oldDirection, LEGOTiltSensor.TiltDirection newDirection);
        void DidUpdateCrash(LEGOTiltSensor tiltSensor, Vector3 oldCrash, Vector3 newCrash);
        void DidUpdateAngle(LEGOTiltSensor tiltSensor, Vector2 oldAngle, Vector2 newAngle);
    }
}
