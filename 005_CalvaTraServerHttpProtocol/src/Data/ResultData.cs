/*
 * Carries one "value" string that must be present in the JSON but may be null.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class ResultData
    {
        [JsonProperty("value", Required = Required.AllowNull)]
        public string Value { get; set; }
    }
}
