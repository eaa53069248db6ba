/*
 * Carries a required "key" string read from a JSON body.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class KeyData
    {
        [JsonProperty("key", Required = Required.Always)]
        public string Key { get; set; }
    }
}
