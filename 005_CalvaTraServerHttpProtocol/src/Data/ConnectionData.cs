/*
 * Holds the reply to a successful login: the session key as "id", the user's number, and a
 * saved-credential token that is null unless one was issued.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class ConnectionData
    {
        [JsonProperty("id", Required = Required.Always)]
        public string InstanceID { get; set; }

        [JsonProperty("user")]
        public int User { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
