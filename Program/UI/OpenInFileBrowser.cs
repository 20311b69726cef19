using System.IO;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Hands a file, folder or URL to the system, which opens it in the app registered for it.
    /// </summary>
    public static class OpenInFileBrowser
    {
        public static void Open(string path)
        {
            // URLs (also file:// ones) go as they are; plain paths become file:// URLs.
            if (path.Contains("://"))
            {
                Application.OpenURL(path);
            }
            else
            {
                Application.OpenURL(new System.Uri(Path.GetFullPath(path)).AbsoluteUri);
            }
        }
    }
}
