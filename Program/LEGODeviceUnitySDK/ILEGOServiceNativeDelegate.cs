namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// The hub SDK's messages about one service, each with JSON naming the device by DeviceID and
    /// the service by ConnectID (at the top level or under ConnectInfo).
    /// </summary>
    public interface ILEGOServiceNativeDelegate
    {
        void LEServiceUpdateServiceData(string jsonData);
        void LEServiceDidUpdateInputFormat(string jsonData);
        void LEServiceDidUpdateValueData(string jsonData);
        void LERGBLightDidUpdateColor(string jsonData);
        void LERGBLightDidUpdateColorIndex(string jsonData);
        void LEMotionSensorDidUpdateCount(string jsonData);
        void LEMotionSensorDidUpdateDistance(string jsonData);
        void LECurrentSensorDidUpdateMilliAmp(string jsonData);
        void LETiltSensorDidUpdateDirection(string jsonData);
        void LETiltSensorDidUpdateCrash(string jsonData);
        void LETiltSensorDidUpdateAngle(string jsonData);
        void LEVoltageSensorDidUpdateMilliVolts(string jsonData);
    }
}
