// Stand-in for the maker's LitJson fork (RaltaRa.LitJson), not the real library: JsonWriter builds
// compact JSON text on System.Text.Json's Utf8JsonWriter. Public are only the members the game's
// WriteProperty extensions call; JsonMapper and JsonData.ToJson write through the internal rest.
// A double is always written with a fraction or exponent (2.0, not 2), so it reads back as Real.
using System;
using System.Buffers;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RaltaRa.LitJson
{
    public class JsonWriter
    {
        readonly ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
        readonly Utf8JsonWriter writer;

        internal JsonWriter()
        {
            writer = new Utf8JsonWriter(buffer, new JsonWriterOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                MaxDepth = JsonMapper.MaxDepth
            });
        }

        public void WritePropertyName(string property_name)
        {
            writer.WritePropertyName(property_name);
        }

        public void Write(bool boolean)
        {
            writer.WriteBooleanValue(boolean);
        }

        public void Write(double number)
        {
            writer.WriteRawValue(FormatReal(number));
        }

        public void Write(long number)
        {
            writer.WriteNumberValue(number);
        }

        public void Write(string str)
        {
            if (str == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                writer.WriteStringValue(str);
            }
        }

        internal void Write(ulong number)
        {
            writer.WriteNumberValue(number);
        }

        internal void WriteNull()
        {
            writer.WriteNullValue();
        }

        internal void WriteObjectStart()
        {
            writer.WriteStartObject();
        }

        internal void WriteObjectEnd()
        {
            writer.WriteEndObject();
        }

        internal void WriteArrayStart()
        {
            writer.WriteStartArray();
        }

        internal void WriteArrayEnd()
        {
            writer.WriteEndArray();
        }

        /// <summary>
        /// The text written so far.
        /// </summary>
        public override string ToString()
        {
            writer.Flush();
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        static string FormatReal(double number)
        {
            if (double.IsNaN(number) || double.IsInfinity(number))
            {
                throw new ArgumentException("JSON has no literal for " + number.ToString(CultureInfo.InvariantCulture) + ".");
            }
            string text = number.ToString("R", CultureInfo.InvariantCulture);
            if (text.IndexOf('.') < 0 && text.IndexOf('E') < 0)
            {
                text += ".0";
            }
            return text;
        }
    }
}
