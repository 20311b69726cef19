/*
 * LEGOConnectInfo.IOType maps a Type name onto these by adding the LEIOType prefix.
 */
namespace LEGODeviceUnitySDK
{
    public enum IOType
    {
        LEIOTypeGeneric,
        LEIOTypeMotor,
        LEIOTypeCurrentSensor,
        LEIOTypeVoltageSensor,
        LEIOTypeRGBLight,
        LEIOTypeMotionSensor,
        LEIOTypeTiltSensor,
    }
}
