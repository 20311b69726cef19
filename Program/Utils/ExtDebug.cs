using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Verbose logging, written in debug builds only.
    /// </summary>
    public static class ExtDebug
    {
        public static void Log(string message)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log(message);
            }
        }
    }
}
