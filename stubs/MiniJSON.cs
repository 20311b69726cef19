// Stand-in for the MiniJSON script: Json.Deserialize hands on to Newtonsoft.Json and gives what
// MiniJSON gives: objects as Dictionary<string, object>, arrays as List<object>, numbers as long or
// double, strings, bools and null; null for null or malformed text.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                return Convert(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = Convert(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.Value<string>();
            }
        }
    }
}
