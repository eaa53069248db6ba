/*
 * Carries one string mapped to the JSON key "href" through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace CalvaTra.ShipEngine.API
{
    public class LabelHref
    {
        [JsonProperty("href")]
        public string Href { get; set; }
    }
}
