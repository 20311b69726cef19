/*
 * Controls one motor port and mirrors its power and direction. Run, Brake and Drift record the new
 * state locally before passing the device ID and connect ID to the native library.
 * UpdateServiceData overwrites both values from data the device reports.
 */
using System;
using System.Runtime.InteropServices;

namespace LEGODeviceUnitySDK
{
    public class LEGOMotor : LEGOService
    {
        /// <summary>
        /// These numbers are what the native side receives, sent as decimal strings by Run.
        /// </summary>
        public enum MotorDirection
        {
            LEMotorDirectionDrifting = 0,
            LEMotorDirectionLeft = 1,
            LEMotorDirectionRight = 2,
            LEMotorDirectionBraking = 3,
        }

        public const int MaxAllowedPower = 100;

        #region LibraryImports
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGOService_run(string legoDeviceID, string connectID, string motorDirection, string power);
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGOService_brake(string legoDeviceID, string connectID);
        [DllImport("LEGODevice-OSX")]
        private static extern void LEGOService_drift(string legoDeviceID, string connectID);
        #endregion

        public Int32 Power { get; private set; }
        public MotorDirection Direction { get; private set; }

        /// <summary>
        /// Both flags derive from Direction alone, so calling Run with the braking direction also
        /// makes IsBraking true.
        /// </summary>
        public Boolean IsBraking { get { return Direction == MotorDirection.LEMotorDirectionBraking; } }
        public Boolean IsDrifting { get { return Direction == MotorDirection.LEMotorDirectionDrifting; } }

        internal LEGOMotor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) { }

        public void Run(MotorDirection motorDirection, Int32 power)
        {
            Direction = motorDirection;
            Power = power;
            // Direction and power travel as strings of their integers; for example, Right at power
            // 60 sends "2" and "60".
            LEGOService_run(Device.DeviceID, ConnectInfo.ConnectID, ((int)motorDirection).ToString(), power.ToString());
        }

        public void Brake()
        {
            Direction = MotorDirection.LEMotorDirectionBraking;
            // Braking and drifting record zero power locally, matching native calls that take no
            // power argument.
            Power = 0;
            LEGOService_brake(Device.DeviceID, ConnectInfo.ConnectID);
        }

        public void Drift()
        {
            Direction = MotorDirection.LEMotorDirectionDrifting;
            Power = 0;
            LEGOService_drift(Device.DeviceID, ConnectInfo.ConnectID);
        }

        public override void UpdateServiceData(JSONNode jsonData)
        {
            base.UpdateServiceData(jsonData);
            var jsonDic = jsonData.GetDictionary();
            if (jsonDic.ContainsKey("ServiceData"))
            {
                var jsonServiceData = jsonDic.GetNode("ServiceData");
                var jsonServiceDataDic = jsonServiceData.GetDictionary();
                Power = jsonServiceDataDic.GetNode("Power").GetInt();
                // The reported integer is cast straight to the enum, so it must follow the 0 to 3
                // numbering above. Any other value is stored without a named member.
                Direction = (MotorDirection)jsonServiceDataDic.GetNode("MotorDirection").GetInt();
            }
        }
    }
}
