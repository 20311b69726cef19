using System.Collections.Generic;

namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// GetNode answers the value under the key, or null when the key is missing.
    /// </summary>
    public static class JSONNodeUtil
    {
        public static JSONNode GetNode(string key, Dictionary<string, JSONNode> jsonDic)
        {
            JSONNode node;
            jsonDic.TryGetValue(key, out node);
            return node;
        }

        public static JSONNode GetNode(this Dictionary<string, JSONNode> jsonDic, string key)
        {
            return GetNode(key, jsonDic);
        }
    }
}
