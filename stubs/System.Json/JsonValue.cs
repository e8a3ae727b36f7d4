// Stand-in for System.Json (package System.Json): a JSON value that prints itself as compact JSON text.
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace System.Json
{
    public abstract class JsonValue
    {
        internal abstract void Write(Utf8JsonWriter writer);

        public override string ToString()
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// Only bool, long and string convert implicitly in this stub; the System.Json library also
        /// has implicit conversions from the other numeric types, char, DateTime, Guid and more.
        /// </summary>
        public static implicit operator JsonValue(bool value) => new JsonPrimitive(writer => writer.WriteBooleanValue(value));

        public static implicit operator JsonValue(long value) => new JsonPrimitive(writer => writer.WriteNumberValue(value));

        public static implicit operator JsonValue(string value) =>
            new JsonPrimitive(writer => { if (value == null) writer.WriteNullValue(); else writer.WriteStringValue(value); });
    }

    internal sealed class JsonPrimitive : JsonValue
    {
        readonly Action<Utf8JsonWriter> write;

        internal JsonPrimitive(Action<Utf8JsonWriter> write)
        {
            this.write = write;
        }

        internal override void Write(Utf8JsonWriter writer) => write(writer);
    }
}
