/*
 * A Newtonsoft.Json converter for TimeSpan and nullable TimeSpan members. Reading parses the
 * string token with XmlConvert, and writing emits XmlConvert's duration text.
 */
using Newtonsoft.Json;
using System;
using System.Xml;

namespace SharedCore.JsonSerializers
{
    /// <summary>
    /// Reads and writes TimeSpan values as ISO-8601 durations ("PT9H30M"), the form the booking service uses.
    /// </summary>
    public class IsoTimeSpanConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TimeSpan) || objectType == typeof(TimeSpan?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null becomes null for a nullable target and TimeSpan.Zero for a plain
                // TimeSpan.
                return objectType == typeof(TimeSpan?) ? (object)null : TimeSpan.Zero;
            }
            // Any non-null token is cast to string, so a numeric token throws here instead of
            // being parsed.
            return XmlConvert.ToTimeSpan((string)reader.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // For example, 9 hours 30 minutes is written as "PT9H30M".
            writer.WriteValue(XmlConvert.ToString((TimeSpan)value));
        }
    }
}
