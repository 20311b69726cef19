/*
 * Reports the platform and build kind by comparing Unity's Application.platform with player
 * values, and by reading Application.isEditor, Debug.isDebugBuild and the settable StoreBuild
 * flag. The checks can overlap: a Windows player counts as standalone Windows and, once StoreBuild
 * is set, also as a Windows 10 desktop app.
 */
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Which platform and kind of build this is, from Unity's Application and Debug.
    /// </summary>
    public static class PlatformDefines
    {
        // Set by a store build; there is no store build here.
        public static bool StoreBuild { get; set; }

        public static bool IsChromeApp()
        {
            // Any WebGL player is treated as the Chrome app.
            return Application.platform == RuntimePlatform.WebGLPlayer;
        }

        public static bool IsEditor()
        {
            return Application.isEditor;
        }

        public static bool IsAndroidApp()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsIosApp()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static bool IsWindowsStoreApp()
        {
            // Any of the three Windows Store player architectures counts.
            return Application.platform == RuntimePlatform.WSAPlayerX86
                || Application.platform == RuntimePlatform.WSAPlayerX64
                || Application.platform == RuntimePlatform.WSAPlayerARM;
        }

        // A Windows desktop build packaged for the store.
        public static bool IsWindows10DesktopApp()
        {
            // Reads StoreBuild at call time, so a Windows player only counts here after that flag
            // is set.
            return Application.platform == RuntimePlatform.WindowsPlayer && StoreBuild;
        }

        public static bool IsStandaloneWinApp()
        {
            // The editor counts too, so PrefixManager gives file URLs when running in the Windows
            // editor.
            return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
        }

        public static bool IsStandaloneOSXApp()
        {
            return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
        }

        public static bool IsStoreBuild()
        {
            return StoreBuild;
        }

        public static bool IsDebugBuild()
        {
            return Debug.isDebugBuild;
        }
    }
}
