/*
 * Holds the reply to a void request; Approved is kept as a string, and both fields start empty
 * rather than null.
 */
using Newtonsoft.Json;

namespace CalvaTra.ShipEngine.API
{
    public class VoidLabelResponse
    {
        [JsonProperty("approved")]
        public string Approved { get; set; } = "";
        [JsonProperty("message")]
        public string Message { get; set; } = "";
    }
}
