/*
 * Carries a required integer "user" value read from a JSON body.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class UserData
    {
        [JsonProperty("user", Required = Required.Always)]
        public int User { get; set; }
    }
}
