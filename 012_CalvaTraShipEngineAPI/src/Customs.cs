/*
 * Models the customs declaration sent with an international shipment: Customs holds the contents
 * type, the non-delivery choice and a list of CustomsItem entries. Json.NET maps each property to
 * the snake_case field in its JsonProperty attribute, and Required.Always fields make it throw
 * when they are missing or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaTra.ShipEngine.API
{
    public class Customs
    {
        [JsonProperty("contents", Required = Required.Always)]
        public CustomsContents Contents { get; set; }
        [JsonProperty("non_delivery", Required = Required.Always)]
        public CustomsNonDelivery NonDelivery { get; set; }
        /// <summary>
        /// Items starts as an empty list so callers can add entries without creating the list
        /// first.
        /// </summary>
        [JsonProperty("customs_items", Required = Required.Always)]
        public List<CustomsItem> Items { get; set; } = new List<CustomsItem>();
    }

    public class CustomsItem
    {
        [JsonProperty("description", Required = Required.Always)]
        public string Description { get; set; }
        [JsonProperty("quantity", Required = Required.Always)]
        public int Quantity { get; set; }
        [JsonProperty("value", Required = Required.Always)]
        public decimal Value { get; set; }
        /// <summary>
        /// The tariff code is the only CustomsItem field that may be left out or null.
        /// </summary>
        [JsonProperty("harmonized_tariff_code")]
        public string HarmonizedTariffCode { get; set; }
        [JsonProperty("country_of_origin", Required = Required.Always)]
        public string CountryOfOrigin { get; set; }
    }
}
