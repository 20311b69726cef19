/*
 * Declares the service operations the game engine can call on a device and a class that implements
 * them. Every operation names its target by a deviceID and connectID pair. Apart from the
 * notification flag, all arguments travel as strings, numeric ones included, so any parsing or
 * range checking belongs to the implementation. The LegoDeviceSDK constructor creates one
 * ServiceWrapper and exposes it only through this interface, beside the device manager, device and
 * logger wrappers.
 */
using LEGODeviceUnitySDK;

namespace LegoDeviceSDK.Wrapper
{
    /// <summary>
    /// Defines the methods that are specific to the Service.
    /// </summary>
    public interface IServiceWrapper
    {
        /// <summary>
        /// Callback object supplied by the caller; as an auto-property it holds null until
        /// something assigns it.
        /// </summary>
        LEGODeviceUnitySDK.ILEGOServiceNativeDelegate UnityServiceDelegate { get; set; }
        /// <summary>
        /// notificationEnabled is the only argument in this interface that is not a string; mode,
        /// unit and deltaInterval all arrive as text.
        /// </summary>
        void UpdateInputFormat(string deviceID, string connectID, string mode, string unit, string deltaInterval, bool notificationEnabled);
        void UpdateServiceData(string deviceID, string connectID);
        /// <summary>
        /// Direction and power come as text, so a power of fifty is passed as "50", not 50.
        /// </summary>
        void Run(string deviceID, string connectID, string motorDirection, string power);
        void Brake(string deviceID, string connectID);
        void Drift(string deviceID, string connectID);
        void SetRGBLightMode(string deviceID, string connectID, string rgbLightMode);
        void SwitchOff(string deviceID, string connectID);
        /// <summary>
        /// The whole color comes as one JSON string, while ChangeColorIndex selects a color by a
        /// single index string instead.
        /// </summary>
        void ChangeColor(string deviceID, string connectID, string colorJSON);
        void ChangeColorIndex(string deviceID, string connectID, string colorIndex);
        void ChangeColorToDefault(string deviceID, string connectID);
        void PlayFrequency(string deviceID, string connectID, string frequency, string milliseconds);
        void PlayNote(string deviceID, string connectID, string note, string octave, string milliseconds);
        void StopPlaying(string deviceID, string connectID);
        void SetTiltSensorMode(string deviceID, string connectID, string tiltSensorMode);
        void SetMotionSensorMode(string deviceID, string connectID, string motionSensorMode);
    }
    
    /// <summary>
    /// Implements the Methods that the Unity Script can call on the Service.
    /// </summary>
    public class ServiceWrapper : IServiceWrapper
    {
        public LEGODeviceUnitySDK.ILEGOServiceNativeDelegate UnityServiceDelegate { get; set; }

        /// <summary>
        /// C# matches members to the interface by name and signature, so their order here need not
        /// follow the interface's order.
        /// </summary>
        public void UpdateServiceData(string deviceID, string connectID)
        {
            return;
        }

        public void UpdateInputFormat(string deviceID, string connectID, string mode, string unit, string deltaInterval, bool notificationEnabled)
        {
            
        }

        public void Run(string deviceID, string connectID, string motorDirection, string power)
        {
            
        }

        public void Brake(string deviceID, string connectID)
        {
            
        }

        public void Drift(string deviceID, string connectID)
        {
            
        }
        
        public void SetRGBLightMode(string deviceID, string connectID, string rgbLightMode)
        {
            
        }
        
        public void SwitchOff(string deviceID, string connectID)
        {
            
        }
        
        public void ChangeColor(string deviceID, string connectID, string colorJSON)
        {
            
        }

        public void ChangeColorIndex(string deviceID, string connectID, string colorIndex)
        {
            
        }

        public void ChangeColorToDefault(string deviceID, string connectID)
        {
            
        }

        public void SetTiltSensorMode(string deviceID, string connectID, string tiltSensorMode)
        {
            
        }

        public void SetMotionSensorMode(string deviceID, string connectID, string motionSensorMode)
        {
            
        }

        public void PlayFrequency(string deviceID, string connectID, string frequency, string milliseconds)
        {
            
        }

        /// <summary>
        /// Unlike PlayFrequency, the pitch is given as a note plus an octave, both strings, with
        /// the duration again in milliseconds as text.
        /// </summary>
        public void PlayNote(string deviceID, string connectID, string note, string octave, string milliseconds)
        {
            
        }

        public void StopPlaying(string deviceID, string connectID)
        {
            
        }
    }
}
