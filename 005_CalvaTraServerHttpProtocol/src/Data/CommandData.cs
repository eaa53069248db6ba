/*
 * Carries a JSON command name, which deserialization requires, with an optional array of string
 * arguments.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class CommandData
    {
        [JsonProperty("command", Required = Required.Always)]
        public string Command { get; set; }

        [JsonProperty("arguments")]
        public string[] Arguments { get; set; }
    }
}
