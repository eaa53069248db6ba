/*
 * Carries a required "link" string from a JSON body.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class LinkData
    {
        [JsonProperty("link", Required = Required.Always)]
        public string Link { get; set; }
    }
}
