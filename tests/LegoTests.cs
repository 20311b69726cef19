/*
 * Drives the hub device manager with the JSON messages the hub SDK sends, through the fixture's
 * "device" command. It checks device state, service objects, analytics lines in the log and
 * delegate callbacks. The test object registers itself as the manager's delegate in the
 * constructor and unregisters in Dispose, and each callback appends a short line to Heard, so
 * tests compare Heard with the expected order of events. Send builds the JSON, AddService adds a
 * ConnectInfo, and Hub makes a device whose services have ConnectIDs counting from "0". Each test
 * uses its own device id because the manager is shared across the scene.
 */
using System;
using System.Collections.Generic;
using LEGODeviceUnitySDK;
using UnityEngine;
using Xunit;
using static LEGODeviceUnitySDK.LEGOMotor;

// The test hears the hub manager and the services as their delegate.
public class LegoTests : IDisposable, ILEGODeviceManagerDelegate, ILEGORGBLightDelegate, ILEGOMotionSensorDelegate, ILEGOTiltSensorDelegate
{
    readonly List<string> Heard = new List<string>();
    void Hear(string heard) => Heard.Add(heard);
    public void DeviceDidAppear(ILEGODevice d) => Hear("Appear " + d.DeviceID);
    public void DeviceDidDisappear(ILEGODevice d) => Hear("Disappear " + d.DeviceID);
    public void DidConnectoToDevice(ILEGODevice d) => Hear("Connect " + d.DeviceID);
    public void DidDisconnectFromDevice(ILEGODevice d) => Hear("Disconnect " + d.DeviceID);
    public void DidFailToConnectToDevice(ILEGODevice d) => Hear("Fail " + d.DeviceID);
    public void DidUpdateInputFormat(LEGOService s, LEGOInputFormat o, LEGOInputFormat n) => Hear($"InputFormat {o.Mode} {n.Mode}");
    public void DidUpdateValueData(LEGOService s, string o, string n) => Hear($"ValueData {o} {n}");
    /// <summary>
    /// Color channels here are floats from 0 to 1, so a red of 255 from the hub is heard as "Color
    /// 0 1".
    /// </summary>
    public void DidUpdateColor(LEGORGBLight s, Color o, Color n) => Hear($"Color {o.r} {n.r}");
    public void DidUpdateColorIndex(LEGORGBLight s, int o, int n) => Hear($"ColorIndex {o} {n}");
    public void DidUpdateCount(LEGOMotionSensor s, int o, int n) => Hear($"Count {o} {n}");
    /// <summary>
    /// Distance and Crash record only the new value.
    /// </summary>
    public void DidUpdateDistance(LEGOMotionSensor s, float o, float n) => Hear($"Distance {n}");
    public void DidUpdateDirection(LEGOTiltSensor s, LEGOTiltSensor.TiltDirection o, LEGOTiltSensor.TiltDirection n) => Hear($"Direction {o} {n}");
    public void DidUpdateCrash(LEGOTiltSensor s, Vector3 o, Vector3 n) => Hear($"Crash {n.z}");
    public void DidUpdateAngle(LEGOTiltSensor s, Vector2 o, Vector2 n) => Hear($"Angle {o.x} {n.x}");

    readonly LEGODeviceManager manager;
    readonly List<string> log = SceneFixture.Log;

    public LegoTests()
    {
        SceneFixture.Scene();
        manager = UnityEngine.Object.FindObjectOfType<LEGODeviceManager>();
        manager.RegisterDelegate(this);
        log.Clear();
    }

    public void Dispose()
    {
        // Without this, events from later tests would keep filling this object's Heard list.
        manager.UnregisterDelegate(this);
    }

    // The hub SDK sends {"DeviceID":"<id>"<fields>} to the method.
    static void Send(string method, string id, string fields = "")
    {
        // With the $$ raw string, single braces stay literal JSON and {{ }} interpolate. For
        // example, Send("X", "a", ",\"B\":1") runs: device LEGODeviceManager X
        // {"DeviceID":"a","B":1}.
        SceneFixture.Run($$"""device LEGODeviceManager {{method}} {"DeviceID":"{{id}}"{{fields}}}""");
    }

    static void AddService(string id, string connectID, string type, int port = -1)
    {
        // The default port of -1 gives a service that does not count as external, as the services
        // test shows.
        Send("LEDeviceDidAddService", id, $$""","ConnectInfo":{"ConnectID":"{{connectID}}","Type":"{{type}}","PortID":{{port}}}""");
    }

    // A hub that appeared with services of these types, ConnectIDs "0", "1"...
    ILEGODevice Hub(string id, params string[] types)
    {
        Send(Appear, id);
        for (int i = 0; i < types.Length; i++) AddService(id, i.ToString(), types[i]);
        return manager.FindLegoDevice(id);
    }

    const string Appear = "LEDeviceManagerDeviceDidAppear", Manager = "LEDeviceManager";

    /// <summary>
    /// The target receives messages by the name of its GameObject.
    /// </summary>
    public class Target : MonoBehaviour
    {
        public string Heard;
        public void Hear(string data) => Heard = data;
    }

    [Fact]
    public void NativeMessagesReachATargetMadeAgain()
    {
        Target first = new GameObject("lt-target").AddComponent<Target>();
        SceneFixture.Run("device lt-target Hear one");
        UnityEngine.Object.Destroy(first.gameObject);
        Target second = new GameObject("lt-target").AddComponent<Target>();
        // The second message reaches the new object with the same name, not the destroyed one.
        SceneFixture.Run("device lt-target Hear two");
        UnityEngine.Object.Destroy(second.gameObject);
        Assert.Equal("one", first.Heard);
        Assert.Equal("two", second.Heard);
    }

    [Fact]
    public void ScanAndStopScanning()
    {
        SceneFixture.Run("send LEGODeviceManager Scan");
        SceneFixture.Run("send LEGODeviceManager StopScanning");
        // The exact order is checked, including the analytics line logged before the scan starts.
        Assert.Equal(new[] { "Analytics: Programming.RobotConnectionSearch", "LEGODeviceManager :: Starting BLE scan", "LEGODeviceManager :: Stopping BLE scan" }, log);
    }

    [Fact]
    public void LogLevelReachesTheNativeSideAsItsNumber()
    {
        // The level reaches the native side as its enum number, 3 for Warning.
        Assert.Contains("LEGODevice-OSX: LEGOLogger_setLogLevel 3", SceneFixture.Native(() => new LEGOLogger().SetLogLevel(LEGOLogLevel.Warning)));
    }

    [Fact]
    public void HubsAppearAndDisappear()
    {
        string id = "lt-appear";
        // ConnectingState 1 puts the device in DisconnectedAdvertising; 0 later gives
        // DisconnectedNotAdvertising.
        Send(Appear, id, ""","ConnectingState":1""");
        ILEGODevice device = manager.FindLegoDevice(id);
        Assert.Contains(device, manager.DevicesInState(DeviceState.DisconnectedAdvertising));
        Send(Manager + "DeviceDidDisappear", id, ""","ConnectingState":0""");
        Assert.Equal(DeviceState.DisconnectedNotAdvertising, device.State);
        Assert.Equal(new[] { "Appear lt-appear", "Disappear lt-appear" }, Heard);
    }

    [Fact]
    public void ConnectTrackAndDisconnect()
    {
        string id = "lt-connect";
        Send(Appear, id);
        Send(Manager + "WillStartConnectingToDevice", id);
        ILEGODevice device = manager.FindLegoDevice(id);
        Assert.Equal(DeviceState.Connecting, device.State);
        AddService(id, "5", "TiltSensor", 1);
        AddService(id, "6", "VoltageSensor");
        AddService(id, "7", "Motor", 0);
        // Finished interrogation with ConnectingState 4 moves the device from Connecting to
        // Connected.
        Send(Manager + "DidFinishInterrogatingDevice", id, ""","DeviceInfo":{"FirmwareRevision":"1.0.0.0"},"ConnectingState":4""");
        Assert.Contains(device, manager.DevicesInState(DeviceState.Connected));
        Send(Manager + "DidDisconnectFromDevice", id, ""","ConnectingState":1""");
        Send(Manager + "DidFailToConnectToDevice", id);
        Assert.Equal(new[] { "Appear lt-connect", "Connect lt-connect", "Disconnect lt-connect", "Fail lt-connect" }, Heard);
        // The connected line lists only services on ports, ordered by port: Motor on 0, TiltSensor
        // on 1. The VoltageSensor, on the default port -1, is left out.
        Assert.Equal(new[] { "Analytics: Programming.RobotConnected 1.0.0.0 {0: Motor, 1: TiltSensor}", "Analytics: Programming.RobotConnectionDisconnect",
            "Analytics: Programming.RobotConnectionFailed" }, log.FindAll(line => line.StartsWith("Analytics")));
    }

    [Fact]
    public void DeviceDataKeepsWhatTheMessageLeavesOut()
    {
        string id = "lt-data";
        Send(Appear, id, ""","DeviceName":"Old" """);
        Send("LEDeviceDidUpdateBatteryLevel", id, ""","BatteryLevel":80""");
        Send("LEDeviceDidUpdateDeviceInfo", id, ""","DeviceInfo":{"FirmwareRevision":"2.0"}""");
        // A battery level of -1 does not overwrite the earlier 80.
        Send("LEDeviceDidChangeName", id, ""","DeviceName":"New","BatteryLevel":-1""");
        // A null name does not clear "New", and the button state is still applied.
        Send("LEDeviceDidChangeButtonState", id, ""","ButtonPressed":true,"DeviceName":null""");
        ILEGODevice d = manager.FindLegoDevice(id);
        Assert.Equal(("New", 80, "2.0", true), (d.DeviceName, d.BatteryLevel, d.DeviceInfo.FirmwareRevision, d.ButtonPressed));
    }

    [Fact]
    public void ServicesAreBuiltByTypeAndRemovedByConnectID()
    {
        string id = "lt-services";
        string[] types = { "Motor", "CurrentSensor", "VoltageSensor", "RGBLight", "MotionSensor", "TiltSensor", "Service" };
        ILEGODevice device = Hub(id, types);
        // Each type string maps to a class named "LEGO" plus the type; "Service" maps to the base
        // class.
        Assert.Equal(Array.ConvertAll(types, t => "LEGO" + t), Array.ConvertAll(device.Services, s => s.GetType().Name));
        AddService(id, "7", "Motor", 2);
        // The Hub services all sit on port -1 and are not external; only "7", on port 2, is.
        Assert.Equal(new[] { "7" }, Array.ConvertAll(device.ExternalServices, s => s.ConnectInfo.ConnectID));
        Send("LEDeviceDidRemoveService", id, ""","ConnectID":"0" """);
        Assert.Null(device.FindService("0"));
    }

    [Fact]
    public void MotorRunsBrakesDriftsAndTakesServiceData()
    {
        var motor = (LEGOMotor)Hub("lt-motor", "Motor").FindService("0");
        motor.Run(MotorDirection.LEMotorDirectionRight, 60);
        Assert.Equal((MotorDirection.LEMotorDirectionRight, 60), (motor.Direction, motor.Power));
        motor.Brake();
        Assert.True(motor.IsBraking);
        motor.Drift();
        Assert.True(motor.IsDrifting);
        // MotorDirection 1 in service data is read as Left, and the power becomes 30.
        Send("LEServiceUpdateServiceData", "lt-motor", ""","ConnectInfo":{"ConnectID":"0"},"ServiceData":{"Power":30,"MotorDirection":1}""");
        Assert.Equal((MotorDirection.LEMotorDirectionLeft, 30), (motor.Direction, motor.Power));
    }

    [Fact]
    public void SensorsKeepTheirValuesAndTellTheirDelegates()
    {
        foreach (LEGOService service in Hub("lt-sensors", "RGBLight", "MotionSensor", "TiltSensor").Services)
        {
            service.RegisterDelegate(this);
        }
        // Clearing Heard drops the Appear line so that only sensor events are compared.
        Heard.Clear();
        // Unlike AddService, this puts ConnectID at the top level of the message.
        void Sensor(string method, int connectID, string fields) { Send(method, "lt-sensors", $",\"ConnectID\":\"{connectID}\"," + fields); }
        // Service data sets ColorIndex 5, Mode 1 and ValueData AA without any callback; these
        // become the old values in the later lines.
        Sensor("LEServiceUpdateServiceData", 0, """ "ServiceData":{"ColorIndex":5,"InputFormat":{"Mode":1},"ValueData":"AA"}""");
        Sensor("LEServiceDidUpdateInputFormat", 0, """ "InputFormat":{"Mode":2}""");
        Sensor("LEServiceDidUpdateValueData", 0, """ "ValueData":"BB" """);
        Sensor("LERGBLightDidUpdateColor", 0, """ "Color":{"Red":255,"Green":0,"Blue":0}""");
        Sensor("LERGBLightDidUpdateColorIndex", 0, """ "ColorIndex":9""");
        Sensor("LEMotionSensorDidUpdateCount", 1, """ "Count":2""");
        // Direction 4 is heard as Forward, with Neutral as the old value.
        Sensor("LETiltSensorDidUpdateDirection", 2, """ "Direction":4""");
        Sensor("LETiltSensorDidUpdateAngle", 2, """ "Angle":{"X":45,"Y":0}""");
        Assert.Equal(new[] { "InputFormat 1 2", "ValueData AA BB", "Color 0 1", "ColorIndex 5 9",
            "Count 0 2", "Direction Neutral Forward", "Angle 0 45" }, Heard);
    }

    [Fact]
    public void AllDevicesAddsNewDropsStaleThenRunsTheAction()
    {
        Send(Appear, "lt-stale");
        SceneFixture.Run("""devices [{"DeviceID":"lt-all","DeviceName":"Listed"}]""");
        string[] names = null;
        manager.AllDevices(() => names = Array.ConvertAll(manager.Devices, d => d.DeviceName));
        SceneFixture.Run("devices []");
        // Only "Listed" means lt-stale was dropped and lt-all added before the action captured the
        // names.
        Assert.Equal(new[] { "Listed" }, names);
    }

    [Fact]
    public void SDKDisappearingTellsEveryDeviceGone()
    {
        Send(Appear, "lt-gone");
        SceneFixture.Run("send LEGODeviceManager OnSDKDisappeared");
        // Each device is told Disappear and then Disconnect. The filter is needed because devices
        // left by earlier tests are heard too.
        Assert.Equal(new[] { "Appear lt-gone", "Disappear lt-gone", "Disconnect lt-gone" }, Heard.FindAll(h => h.EndsWith("lt-gone")));
        Assert.Empty(manager.Devices);
    }

    [Fact]
    public void BadMessagesAreLoggedAndChangeNothing()
    {
        string id = "lt-bad";
        Send(Appear, id);
        // A device id the manager does not know is logged as a KeyNotFoundException instead of
        // being thrown to the caller.
        Send("LEDeviceDidChangeButtonState", "lt-nobody", ""","ButtonPressed":true""");
        Assert.Contains(log, line => line.Contains("KeyNotFoundException"));
        // A message without DeviceID is logged with its JSON.
        SceneFixture.Run("""device LEGODeviceManager LEDeviceDidRemoveService {"ConnectID":"1"}""");
        Assert.Contains("""Could not find DeviceID in JSON: {"ConnectID":"1"}""", log);
        // Text that is not JSON is also only logged.
        SceneFixture.Run("device LEGODeviceManager LEDeviceDidAddService not json");
        Assert.Contains("Cannot find LEGO Device, JSON was null", log);
        log.Clear();
        Send("LEServiceUpdateServiceData", "lt-nobody", ""","ConnectID":"1" """);
        Assert.Contains(log, line => line.Contains("KeyNotFoundException"));
        Send("LEServiceUpdateServiceData", id, ""","ConnectID":"1" """);
        // An unknown ConnectID on a known device logs a single line and adds no service.
        Assert.Single(log);
        Assert.Empty(manager.FindLegoDevice(id).Services);
    }
}
