/*
 * Carries a required "action" string read from a JSON request body.
 */
using Newtonsoft.Json;
using System;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class InputData
    {
        [JsonProperty("action", Required = Required.Always)]
        public string Action { get; set; }
    }
}
