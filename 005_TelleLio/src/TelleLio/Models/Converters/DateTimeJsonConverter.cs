using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace TelleLio.Models.Converters
{
    /// <summary>
    /// Newtonsoft converter for DateTime and DateTime?. It keeps only the date part and drops the
    /// time of day.
    /// </summary>
    public class DateTimeJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Null value handling.
            if (value == null)
            {
                // A null DateTime? is written as JSON null.
                writer.WriteNull();
                return;
            }

            // Value type checking.
            var isDateTime = value is DateTime;
            if (!isDateTime)
            {
                // Any value that is not a DateTime fails serialization instead of being written.
                throw new JsonSerializationException("Expected DateTime object value.");
            }

            var dateTimeValue = (DateTime)value;
            // These settings are properties of the writer, so they also apply to later values
            // written by it.
            writer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            writer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            // Keeps year, month and day only. For example, 2020-05-17 14:30 is written as midnight
            // on 2020-05-17.
            writer.WriteValue(new DateTime(dateTimeValue.Year, dateTimeValue.Month, dateTimeValue.Day));
        }

        /// <summary>
        /// Reads the json.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value.</param>
        /// <param name="serializer">The serializer.</param>
        /// <returns>The object value.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Truncates the value read to its date. A JSON null yields null.
            if (reader.Value == null) return null;
            DateTime rDateTimeValue = (DateTime)reader.Value;
            return new DateTime(rDateTimeValue.Year, rDateTimeValue.Month, rDateTimeValue.Day);
        }

        public override bool CanConvert(Type objectType)
        {
            // DateTime? is unwrapped so that nullable properties use this converter too.
            var t = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
            return typeof(DateTime) == t;
        }

        private bool IsNullableType(Type objectType)
        {
            return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
}
