// Stand-in for the address lookup providers' geocoding endpoints (Google geocoding JSON, Here geocode v1,
// Melissa address check). Answers are built from the query text and the address records registered under /_data.
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CalvaTra.Stubs.ExternalServices
{
    public static class AddressLookupRoutes
    {
        private static string Num(double d) => d.ToString(CultureInfo.InvariantCulture);

        /// <summary>Unknown key: a refusal; a key registered with reply "null": a JSON null body; else null (go on).</summary>
        private static IResult Check(Store store, string provider, string key)
        {
            var found = store.FindKey(provider, key);
            if (found == null)
                return Results.Json(new { error_message = "The provided API key is invalid.", status = "REQUEST_DENIED" }, statusCode: 403);
            if (found.Reply == "null")
                return Results.Text("null", "application/json");
            return null;
        }

        public static void MapGoogle(RouteGroupBuilder group, Store store)
        {
            group.MapGet("/maps/api/geocode/json", (string address, string key) =>
            {
                var refused = Check(store, "google", key);
                if (refused != null) return refused;
                var results = store.Find(address).Select(a => new
                {
                    place_id = "place-" + a.Id,
                    formatted_address = $"{a.HouseNumber} {a.Street}, {a.City}, {a.State} {a.Zip}, {a.Country}",
                    types = new[] { "street_address" },
                    geometry = new { location = new { lat = a.Latitude, lng = a.Longitude } },
                    address_components = new[]
                    {
                        new { long_name = a.HouseNumber, short_name = a.HouseNumber, types = new[] { "street_number" } },
                        new { long_name = a.Street, short_name = a.Street, types = new[] { "route" } },
                        new { long_name = a.City, short_name = a.City, types = new[] { "locality", "political" } },
                        new { long_name = a.County, short_name = a.County, types = new[] { "administrative_area_level_2", "political" } },
                        new { long_name = a.State, short_name = a.State, types = new[] { "administrative_area_level_1", "political" } },
                        new { long_name = a.Country, short_name = a.Country, types = new[] { "country", "political" } },
                        new { long_name = a.Zip, short_name = a.Zip, types = new[] { "postal_code" } },
                        new { long_name = a.Zip4, short_name = a.Zip4, types = new[] { "postal_code_suffix" } },
                    }.Where(c => c.short_name != null).ToArray()
                }).ToList();
                return Results.Json(new { results, status = results.Count == 0 ? "ZERO_RESULTS" : "OK" });
            });
        }

        public static void MapHere(RouteGroupBuilder group, Store store)
        {
            group.MapGet("/v1/geocode", (string q, string apiKey) =>
            {
                var refused = Check(store, "here", apiKey);
                if (refused != null) return refused;
                var items = store.Find(q).Select(a => new
                {
                    id = "here:af:streetsection:" + a.Id,
                    title = $"{a.HouseNumber} {a.Street}, {a.City}, {a.State} {a.Zip}",
                    address = new
                    {
                        label = $"{a.HouseNumber} {a.Street}, {a.City}, {a.State} {a.Zip}",
                        houseNumber = a.HouseNumber,
                        street = a.Street,
                        postalCode = string.IsNullOrEmpty(a.Zip4) ? a.Zip : a.Zip + "-" + a.Zip4,
                        city = a.City,
                        county = a.County,
                        stateCode = a.State,
                        countryCode = a.CountryAlpha3 ?? a.Country,
                    },
                    position = new { lat = a.Latitude, lng = a.Longitude }
                }).ToList();
                return Results.Json(new { items });
            });
        }

        public static void MapMelissa(RouteGroupBuilder group, Store store)
        {
            group.MapGet("/v2/lookups/addresscheck/address/", (string freeForm, string fmt, string id) =>
            {
                var refused = Check(store, "melissa", id);
                if (refused != null) return refused;
                var records = store.Find(freeForm).Select(a => new
                {
                    MelissaAddressKey = a.Id,
                    AddressHouseNumber = a.HouseNumber,
                    AddressStreetName = a.Street,
                    City = a.City,
                    CountyName = a.County,
                    State = a.State,
                    PostalCode = a.Zip,
                    CountryCode = a.Country,
                    Latitude = Num(a.Latitude),
                    Longitude = Num(a.Longitude),
                }).ToList();
                return Results.Json(records);
            });
        }
    }
}
