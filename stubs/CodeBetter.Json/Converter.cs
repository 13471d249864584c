/*
 * Stands in for CodeBetter.Json.Converter (CodeBetter.Json library), over Newtonsoft.Json:
 * public fields to and from JSON; unknown JSON fields are skipped; a field marked
 * [JSon(NullValue = NullValue.Skip)] is left out while null; an object field reads as the value's text.
 */
using System.Reflection;
using CodeBetter.Json.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace CodeBetter.Json
{
    public static class Converter
    {
        class JSonResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                var a = member.GetCustomAttribute<JSonAttribute>();
                if (a != null && a.NullValue == NullValue.Skip)
                    p.NullValueHandling = NullValueHandling.Ignore;
                if (p.PropertyType == typeof(object))
                    p.Converter = new ObjectAsText();
                return p;
            }
        }

        /// <summary>
        /// An object field receives the value's text: a string as it is, anything else as its JSON.
        /// </summary>
        class ObjectAsText : JsonConverter
        {
            public override bool CanWrite { get { return false; } }
            public override bool CanConvert(System.Type t) { return t == typeof(object); }
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) { }
            public override object ReadJson(JsonReader r, System.Type t, object existing, JsonSerializer s)
            {
                JToken tok = JToken.Load(r);
                if (tok.Type == JTokenType.Null) return null;
                if (tok.Type == JTokenType.String) return (string)tok;
                return tok.ToString(Formatting.None);
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new JSonResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
