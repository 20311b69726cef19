/*
 * Told the old and new milliamp reading of a current sensor.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOCurrentSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateMilliAmp(LEGOCurrentSensor currentSensor, float oldMilliAmp, float newMilliAmp);
    }
}
