/*
 * Gives the JSON error body that the handlers send: a short code such as "invalid" or "notfound"
 * and a readable message, both fixed at construction.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class ErrorData
    {
        [JsonProperty("error")]
        public string Error { get; private set; }

        [JsonProperty("message")]
        public string Message { get; private set; }

        public ErrorData(string error, string message)
        {
            Error = error;
            Message = message;
        }
    }
}
