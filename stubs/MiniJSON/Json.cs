// Stand-in for MiniJSON (no registry serves it): Json.Deserialize hands on to Newtonsoft.Json and gives what
// MiniJSON gives: objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, other
// numbers as double, strings as they are (no dates), and null for text that is not JSON.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                return Plain(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array: return token.Select(Plain).ToList();
                default: return ((JValue)token).Value;
            }
        }
    }
}
