using Newtonsoft.Json.Linq;
using Pigeon.Server;
using System;
using System.Text;

namespace CalvaTra.Server.HttpProtocol
{
    static internal class Extensions
    {
        /// <summary>
        /// Reads the body of a request as JSON data.
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>JSON data or null if there isn't any</returns>
        public static JToken ReadJson(this ServerRequest request)
        {
            // A missing body yields null rather than an exception, so callers treat an absent body
            // and malformed JSON the same way.
            if (request.RequestBody == null)
                return null;

            // The body is always decoded as UTF-8, whatever charset the request declares.
            var body = Encoding.UTF8.GetString(request.RequestBody);

            try
            {
                // Any JSON value parses here, including arrays and bare scalars; only syntax
                // errors are turned into null.
                return JToken.Parse(body);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the body of a request as JSON data and deserializes it as the specified type.
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="request">The request</param>
        /// <returns>deserialized data or null if it doesn't exist or isn't valid</returns>
        public static T ReadJson<T>(this ServerRequest request)
            where T : class
        {
            // Non-object JSON such as an array or a number becomes null here, so only objects are
            // ever deserialized.
            var data = request.ReadJson() as JObject;

            if (data == null)
                return null;

            T deserialized;
            if (!Json.TryDeserialize(data, out deserialized))
                return null;

            return deserialized;
        }

        /// <summary>
        /// Sends a JSON response
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="statusCode">The HTTP status code</param>
        /// <param name="data">The data to serialize in the response</param>
        public static void SendJson<T>(this ServerRequest request, int statusCode, T data)
        {
            request.ResponseHeaders["Content-Type"] = "application/json";
            // The header is set before sending because the response headers are fixed once Send is
            // called.
            request.Send(statusCode, Json.SerializeBytes(data));
        }
    }
}
