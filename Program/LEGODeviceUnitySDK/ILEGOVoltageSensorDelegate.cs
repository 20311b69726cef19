/*
 * Told the old and new millivolt reading of a voltage sensor.
 */
namespace LEGODeviceUnitySDK
{
    public interface ILEGOVoltageSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateMilliVolts(LEGOVoltageSensor voltageSensor, float oldMilliVolts, float newMilliVolts);
    }
}
