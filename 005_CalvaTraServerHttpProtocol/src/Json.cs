using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Globalization;
using System.IO;
using System.Text;

namespace CalvaTra.Server.HttpProtocol
{
    static internal class Json
    {
        /// <summary>
        /// Deserializes a JSON object into a type.
        /// </summary>
        /// <typeparam name="T">The type to deserialize</typeparam>
        /// <param name="source">JSON data</param>
        /// <param name="value">The deserialized value</param>
        /// <returns>True if the deserialization succeeded, false otherwise</returns>
        public static bool TryDeserialize<T>(JObject source, out T value)
        {
            // The error handler marks every error as handled so ToObject never throws; this flag
            // is the only record that something failed.
            bool error = false;

            var settings = new JsonSerializerSettings();
            settings.Error += (sender, e) => { e.ErrorContext.Handled = error = true; };

            // A fresh serializer per call keeps the captured error flag local to this
            // deserialization.
            value = source.ToObject<T>(JsonSerializer.Create(settings));

            if (error)
            {
                // A partly filled object is discarded on any error, so callers never see
                // half-deserialized data.
                value = default(T);
                return false;
            }

            return true;
        }

        private static JsonTextWriter CreateWriter(TextWriter output)
        {
            // Non-ASCII characters are escaped, so the output is pure ASCII and encodes the same
            // in any charset. The invariant culture keeps numbers and dates independent of the
            // server locale.
            return new JsonTextWriter(output)
            {
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
                Formatting = Newtonsoft.Json.Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                Culture = System.Globalization.CultureInfo.InvariantCulture
            };
        }

        /// <summary>
        /// Serializes an object into JSON.
        /// </summary>
        /// <param name="value">The object</param>
        /// <returns>A JSON string</returns>
        public static string Serialize(object value)
        {
            var output = new StringWriter();
            var writer = CreateWriter(output);

            // A default serializer is used, so only the writer settings above shape the output,
            // not any serializer settings.
            var serializer = new JsonSerializer();
            serializer.Serialize(writer, value);

            return output.ToString();
        }

        /// <summary>
        /// Serializes an object into JSON.
        /// </summary>
        /// <param name="value">The object</param>
        /// <returns>Encoded bytes</returns>
        public static byte[] SerializeBytes(object value)
        {
            return Encoding.UTF8.GetBytes(Serialize(value));
        }

        /// <summary>
        /// Converts a JSON token to a JSON string.
        /// </summary>
        /// <param name="token">The token</param>
        /// <returns>A JSON string</returns>
        public static string GetString(this JToken token)
        {
            var output = new StringWriter();
            var writer = CreateWriter(output);

            // Tokens go through the same writer settings as Serialize, so both paths give
            // identically formatted JSON.
            token.WriteTo(writer);

            return output.ToString();
        }

        /// <summary>
        /// Converts a JSON token to encoded bytes.
        /// </summary>
        /// <param name="token">The token</param>
        /// <returns>Encoded bytes</returns>
        public static byte[] GetBytes(this JToken token)
        {
            var text = GetString(token);
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
