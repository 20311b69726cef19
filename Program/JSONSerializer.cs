using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class JSONSerializer
{
    private static readonly JsonSerializerSettings parseSettings = new JsonSerializerSettings
    {
        // Strings stay strings, also those that look like dates.
        DateParseHandling = DateParseHandling.None
    };

    /// <summary>
    /// Returns null, with a warning, when the text is not JSON.
    /// </summary>
    public static JSONNode ParseJSON(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            JToken token = JsonConvert.DeserializeObject<JToken>(json, parseSettings);
            return token == null ? null : new JSONNode(token);
        }
        catch (JsonException)
        {
            Debug.LogWarning("JSONSerializer: not JSON: " + json);
            return null;
        }
    }

    /// <summary>
    /// Returns null when a value cannot be written as JSON.
    /// </summary>
    public static JSONNode ConvertDictionaryToJSONNode(Dictionary<string, object> dictionary)
    {
        try
        {
            return new JSONNode(JObject.FromObject(dictionary));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string JSONNodeToString(JSONNode node, bool prettyPrint)
    {
        return node.Token.ToString(prettyPrint ? Formatting.Indented : Formatting.None);
    }
}
