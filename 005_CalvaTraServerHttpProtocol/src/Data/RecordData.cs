/*
 * Defines three JSON request bodies for records: a change to one field of a table, a load by id,
 * and a limited table search.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class ChangeData
    {
        [JsonProperty("table", Required = Required.Always)]
        public string Table { get; set; }

        [JsonProperty("field", Required = Required.Always)]
        public string Field { get; set; }

        [JsonProperty("value", Required = Required.Always)]
        public string Value { get; set; }

        /// <summary>
        /// Nullable, so an absent item stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("item")]
        public int? Item { get; set; }
    }

    [JsonObject]
    class LoadData
    {
        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; set; }
    }

    [JsonObject]
    class SearchData
    {
        [JsonProperty("table", Required = Required.Always)]
        public string Table { get; set; }

        [JsonProperty("value", Required = Required.Always)]
        public string Value { get; set; }

        /// <summary>
        /// Required, so a search body without a limit fails to deserialize.
        /// </summary>
        [JsonProperty("limit", Required = Required.Always)]
        public int Limit { get; set; }

        /// <summary>
        /// Optional starting id; direction is plain text with no set of allowed values declared
        /// here.
        /// </summary>
        [JsonProperty("start")]
        public string StartID { get; set; }

        [JsonProperty("direction")]
        public string Direction { get; set; }
    }
}
