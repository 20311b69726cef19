using Utils;

namespace UI
{
    /// <summary>
    /// URL prefixes for local files as the web view and the players need them.
    /// </summary>
    public static class PrefixManager
    {
        // Desktop builds address local files with file URLs; the others take plain paths.
        public static string GetCurrentFilePrefix()
        {
            if (PlatformDefines.IsStandaloneOSXApp() || PlatformDefines.IsStandaloneWinApp() || PlatformDefines.IsWindows10DesktopApp())
            {
                return "file://";
            }
            return "";
        }

        // The prefix before the user's saved files as the web content addresses them: the Windows
        // Store app's local folder, nothing on the Chrome app, else a file URL.
        public static string GetUserContentPrefix()
        {
            if (PlatformDefines.IsWindowsStoreApp())
            {
                return "ms-appdata:///local/";
            }
            if (PlatformDefines.IsChromeApp())
            {
                return "";
            }
            return "file://";
        }
    }
}
