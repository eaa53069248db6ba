/*
 * Models warehouses in three forms. Warehouse is what the API returns, CreateWarehouseRequest is
 * the body posted to create one, and the internal WarehousesResponse is the envelope of the list
 * call.
 */
using Newtonsoft.Json;
using System;

namespace CalvaTra.ShipEngine.API
{
    public class Warehouse
    {
        [JsonProperty("created_at")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Both addresses are Required.Always: deserializing a warehouse without them throws, and
        /// so does serializing one with either left null.
        /// </summary>
        [JsonProperty("origin_address", Required = Required.Always)]
        public Address OriginAddress { get; set; }
        [JsonProperty("return_address", Required = Required.Always)]
        public Address ReturnAddress { get; set; }
        /// <summary>
        /// Id and Name start as empty strings, so a response without these fields leaves them empty
        /// instead of null.
        /// </summary>
        [JsonProperty("warehouse_id")]
        public string Id { get; set; } = "";
        [JsonProperty("name")]
        public string Name { get; set; } = "";
    }

    public class CreateWarehouseRequest
    {

        [JsonProperty("origin_address", Required = Required.Always)]
        public Address OriginAddress { get; set; }
        [JsonProperty("return_address", Required = Required.Always)]
        public Address ReturnAddress { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Used only to unwrap the list call; a body without a warehouses field makes Json.NET throw.
    /// </summary>
    class WarehousesResponse
    {
        [JsonProperty("warehouses", Required=Required.Always)]
        public System.Collections.Generic.List<Warehouse> Warehouses { get; set; } = new System.Collections.Generic.List<Warehouse>();
    }
}
