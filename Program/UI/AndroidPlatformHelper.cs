using UnityEngine;

namespace UI
{
    public static class AndroidPlatformHelper
    {
        // A split build runs from its expansion (.obb) file.
        public static bool IsObbBuild()
        {
            return Application.dataPath.Contains(".obb");
        }
    }
}
