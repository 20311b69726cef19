// Stand-in for the Unity engine's static services and value types (not Unity's code): logging, application and
// screen facts, time, input set by the host, vectors, colours and attributes, written from what the project calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// This can be set here and is true unless a host changes it; in Unity this property is
        /// read-only and reflects the build.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Write(LogType.Log, "", message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "[Warning] ", message); }
        public static void LogError(object message) { Write(LogType.Error, "[Error] ", message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, "[Exception] ", exception); }

        private static void Write(LogType type, string prefix, object message)
        {
            Console.WriteLine(prefix + message);
            Application.RaiseLog(Convert.ToString(message), type);
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The host can set the platform, Screen.width and Screen.height here, while Unity's are
        /// read-only; the platform defaults to OSXPlayer.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.OSXPlayer;
        public static bool isEditor { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string LastOpenedURL { get; private set; }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(dataPath + "/PersistentData").FullName; }
        }

        /// <summary>
        /// This only records the URL in LastOpenedURL and prints it, where Unity hands it to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Console.WriteLine("Application.OpenURL " + url);
        }

        /// <summary>
        /// This sends OnApplicationQuit to the behaviours on active objects but leaves the process
        /// running, where Unity ends the player.
        /// </summary>
        public static void Quit() { EngineLoop.Quit(); }

        /// <summary>
        /// Listeners always get an empty stack trace here, where Unity can pass the trace of the
        /// logging call.
        /// </summary>
        internal static void RaiseLog(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public static class Time
    {
        private static readonly DateTime startup = Process.GetCurrentProcess().StartTime;

        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)(DateTime.Now - startup).TotalSeconds; } }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        /// <summary>
        /// Here time and deltaTime are real clock readings taken once a frame, with no time scale
        /// and no cap on deltaTime, unlike Unity's scaled and capped game time; the first frame's
        /// deltaTime is 0.
        /// </summary>
        internal static void BeginFrame()
        {
            frameCount++;
            float now = realtimeSinceStartup;
            deltaTime = frameCount == 1 ? 0 : now - time;
            time = now;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static bool mouseUp;

        public static int touchCount { get { return touches.Count; } }
        public static bool mousePresent { get { return true; } }
        public static Vector3 mousePosition { get; private set; }

        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 can report a release here, because SetMouseUp sets no other button, and it
        /// lasts one frame; Unity reports the other buttons too.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        // Host side: what the user does before the next frame.
        public static void SetMouseUp(Vector2 position)
        {
            mouseUp = true;
            mousePosition = position;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        public static void AddTouch(Touch touch) { touches.Add(touch); }

        internal static void EndFrame()
        {
            mouseUp = false;
            touches.Clear();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
        public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
