// Stand-in for System.Json (package System.Json): a JSON object built from named values, in the order added.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace System.Json
{
    public class JsonObject : JsonValue, IEnumerable<KeyValuePair<string, JsonValue>>
    {
        readonly List<KeyValuePair<string, JsonValue>> members = new List<KeyValuePair<string, JsonValue>>();

        /// <summary>
        /// Here a repeated key is simply kept twice, whereas the library's dictionary-backed
        /// JsonObject throws on a duplicate Add.
        /// </summary>
        public void Add(string key, JsonValue value)
        {
            members.Add(new KeyValuePair<string, JsonValue>(key, value));
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (var member in members)
            {
                writer.WritePropertyName(member.Key);
                if (member.Value == null)
                {
                    writer.WriteNullValue();
                }
                else
                {
                    member.Value.Write(writer);
                }
            }
            writer.WriteEndObject();
        }

        public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator() => members.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
