/*
 * LEGOMotionSensor calls these with the value before and after each Count or Distance update.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOMotionSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateCount(LEGOMotionSensor motionSensor, int oldCount, int newCount);
        void DidUpdateDistance(LEGOMotionSensor motionSensor, float oldDistance, float newDistance);
    }
}
