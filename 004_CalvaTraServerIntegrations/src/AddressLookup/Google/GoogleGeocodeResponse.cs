/*
 * Holds the types that Newtonsoft fills from the geocoding JSON: a list of results, each with
 * geometry, a formatted address, a place id, type tags and address components.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalvaTra.Server.Integrations.AddressLookup.Google
{
    public class GoogleGeocodeResponse
    {
        /// <summary>
        /// This starts as an empty list, so a body with no results key deserializes to a zero-count
        /// list, which the lookup service checks.
        /// </summary>
        public List<GoogleResults> Results { get; set; } = new List<GoogleResults>();

        public class GoogleResults
        {
            public GoogleGeometry Geometry { get; set; }

            [JsonProperty("formatted_address")] public string FormattedAddress { get; set; }

            [JsonProperty("place_id")] public string PlaceId { get; set; }

            [JsonProperty("types")] public string[] Types { get; set; } = new string[] { };

            [JsonProperty("address_components")] public List<AddressComponent> AddressComponents { get; set; } = new List<AddressComponent>();

            public class AddressComponent
            {
                [JsonProperty("long_name")] public string LongName { get; set; }
                [JsonProperty("short_name")] public string ShortName { get; set; }
                /// <summary>
                /// This has no JsonProperty attribute and relies on Newtonsoft's case-insensitive
                /// name matching for the JSON "types" key.
                /// </summary>
                public string[] Types { get; set; } = new string[] { };
            }

            public class GoogleGeometry
            {
                public GoogleLocation Location { get; set; }

                public class GoogleLocation
                {
                    /// <summary>
                    /// Coordinates are held as strings, and the lookup service parses them with the
                    /// invariant culture.
                    /// </summary>
                    public string Lng { get; set; }
                    public string Lat { get; set; }
                }
            }
        }
    }
}
