using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A JSON value, kept as a Newtonsoft JToken.
/// </summary>
public class JSONNode
{
    internal readonly JToken Token;

    internal JSONNode(JToken token)
    {
        Token = token;
    }

    public Dictionary<string, JSONNode> GetDictionary()
    {
        JObject jObject = Token as JObject;
        if (jObject == null)
        {
            return null;
        }
        Dictionary<string, JSONNode> dictionary = new Dictionary<string, JSONNode>();
        foreach (JProperty property in jObject.Properties())
        {
            dictionary[property.Name] = new JSONNode(property.Value);
        }
        return dictionary;
    }

    /// <summary>
    /// The text of a string value, null for a JSON null, else the node written as JSON.
    /// </summary>
    public string GetString()
    {
        if (Token.Type == JTokenType.String)
        {
            return (string)Token;
        }
        return Token.Type == JTokenType.Null ? null : Token.ToString(Formatting.None);
    }

    public int GetInt()
    {
        return (int)Token;
    }

    public float GetFloat()
    {
        return (float)Token;
    }

    public override string ToString()
    {
        return JSONSerializer.JSONNodeToString(this, false);
    }
}
