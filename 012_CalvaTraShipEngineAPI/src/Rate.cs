/*
 * Holds one shipping rate quote read from the API. Json.NET fills each property from the
 * snake_case field named in its JsonProperty attribute. Only rate_id and carrier_id are
 * Required.Always, so deserialization throws if either is missing or null.
 */
using Newtonsoft.Json;
using System;


namespace CalvaTra.ShipEngine.API
{
    public class Rate
    {
        [JsonProperty("rate_id", Required = Required.Always)]
        public string Id { get; set; }
        [JsonProperty("rate_type")]
        public string RateType { get; set; }
        [JsonProperty("carrier_id", Required = Required.Always)]
        public string CarrierId { get; set; }
        /// <summary>
        /// Each of the four CurrencyAmount parts stays null when its field is absent from the
        /// response.
        /// </summary>
        [JsonProperty("shipping_amount")]
        public CurrencyAmount ShippingAmount { get; set; }
        [JsonProperty("insurance_amount")]
        public CurrencyAmount InsuranceAmount { get; set; }
        [JsonProperty("confirmation_amount")]
        public CurrencyAmount ConfirmationAmount { get; set; }
        [JsonProperty("other_amount")]
        public CurrencyAmount OtherAmount { get; set; }
        [JsonProperty("package_type")]
        public string PackageType { get; set; }
        /// <summary>
        /// DeliveryDays and EstimatedDeliveryDate are nullable, so a missing or null value stays
        /// null instead of becoming 0 or a default date.
        /// </summary>
        [JsonProperty("delivery_days")]
        public int? DeliveryDays { get; set; }
        [JsonProperty("guaranteed_service")]
        public bool GuaranteedService { get; set; }
        [JsonProperty("estimated_delivery_date")]
        public DateTime? EstimatedDeliveryDate { get; set; }
        [JsonProperty("carrier_delivery_days")]
        public string CarrierDeliveryDays { get; set; }
        /// <summary>
        /// ShipDate is not nullable: if the field is absent it stays DateTime.MinValue, and a JSON
        /// null makes Json.NET fail.
        /// </summary>
        [JsonProperty("ship_date")]
        public DateTime ShipDate { get; set; }
        [JsonProperty("service_code")]
        public string ServiceCode { get; set; }
        [JsonProperty("trackable")]
        public bool Trackable { get; set; }
        [JsonProperty("carrier_code")]
        public string CarrierCode { get; set; }
        [JsonProperty("carrier_nickname")]
        public string CarrierNickname { get; set; }
        [JsonProperty("carrier_friendly_name")]
        public string CarrierFriendlyName { get; set; }
    }
}
