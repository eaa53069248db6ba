/*
 * Describes a shipment sent to the API: recipient, origin as a warehouse id and/or ship_from
 * address, service code, customs, packages, insurance and confirmation. Only ship_to is
 * Required.Always.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalvaTra.ShipEngine.API
{
    public class Shipment
    {
        /// <summary>
        /// If this is left unset it keeps the first enum member, NoValidation, and is serialized as
        /// "no_validation".
        /// </summary>
        [JsonProperty("validate_address")]
        public ValidateAddress ValidateAddress { get; set; }
        [JsonProperty("ship_to", Required = Required.Always)]
        public Address ShipTo { get; set; }
        [JsonProperty("warehouse_id")]
        public string WarehouseId { get; set; }
        [JsonProperty("ship_from")]
        public Address ShipFrom { get; set; }
        [JsonProperty("service_code")]
        public string ServiceCode { get; set; }
        [JsonProperty("customs")]
        public Customs Customs { get; set; }
        [JsonProperty("packages")]
        public List<Package> Packages { get; set; } = new List<Package>();
        /// <summary>
        /// InsuranceProvider and Confirmation start as the string "none", so they are sent as
        /// "none" unless a caller sets another value.
        /// </summary>
        [JsonProperty("insurance_provider")]
        public string InsuranceProvider { get; set; } = "none";
        [JsonProperty("confirmation")]
        public string Confirmation { get; set; } = "none";
    }
}
