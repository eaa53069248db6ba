/*
 * Geocodes an address with an HTTP GET to the configured endpoint and maps the first result into
 * the lookup Address model. The query string is built from Helpers.ResolveAddress and the
 * configured API key. The JSON body is deserialized into GoogleGeocodeResponse, and address parts
 * are picked by their type tags. A null or empty response raises an exception instead of returning
 * a partial address.
 */
using Newtonsoft.Json;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CalvaTra.Server.Features;
using CalvaTra.Server.Features.AddressLookup;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;
using Address = CalvaTra.DataModels.Addresses.Lookup.Address;

namespace CalvaTra.Server.Integrations.AddressLookup.Google;

public class GoogleAddressLookupService : IAddressLookupService
{
    public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;

    public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
        "google",
        "Google Address Lookup",
        description: "Provides access to the Google Maps APIs for verifying and geocoding addresses.",
        image: "/images/integrations/google_maps.png",
        configurationType: typeof(GoogleAddressLookupConfig),
        implementationType: typeof(GoogleAddressLookupService),
        requiresConfiguration: false
    );

    /// <summary>
    /// The config is kept for the instance's lifetime and read on every lookup.
    /// </summary>
    public GoogleAddressLookupService(GoogleAddressLookupConfig config)
    {
        Configuration = config;
    }

    public GoogleAddressLookupConfig Configuration { get; }

    public async Task<Address> GetLocationAsync(string address = null, DataModels.Addresses.Address parsed = null)
    {
        // Configuration must carry Url and ApiKey before this call, since both go straight into
        // the request URL.
        var request =
            (HttpWebRequest)
            WebRequest.Create(
            $"{Configuration.Url}?address={Helpers.ResolveAddress(address, parsed)}&key={Configuration.ApiKey}");
        // HttpWebRequest throws a WebException on an error HTTP status. The response, its stream
        // and the reader are disposed when the block exits, including when an exception below is
        // thrown.
        using (var response = (HttpWebResponse)await request.GetResponseAsync())
        using (var responseStream = response.GetResponseStream())
        using (StreamReader sr = new StreamReader(responseStream))
        {
            var serialized = await sr.ReadToEndAsync();
            // Newtonsoft returns null for an empty body, and the next check reports that as a
            // likely API key problem.
            var deserialized = JsonConvert.DeserializeObject<GoogleGeocodeResponse>(serialized);
            
            if (deserialized == null)
                throw new System.Exception("Google address search was not successful. Please verify that your API key is correct.");
            // Results defaults to an empty list, so a body with no results array reaches this
            // check instead of a null reference.
            if (deserialized.Results.Count == 0)
                throw new System.Exception("Google address search did not return any results.");

            // Only the first result is used, and any further candidates are ignored.
            var result = deserialized.Results.First();

            // Each field takes the ShortName of the first component whose Types contain the given
            // tag, and a missing tag leaves that field null. Coordinates are parsed with the
            // invariant culture, so a '.' decimal separator reads correctly in any server locale,
            // and empty values give null. Example: a component with Types ["postal_code"] and
            // ShortName "10115" sets PostalCode.Code to "10115". The place id becomes
            // VerificationId, tagged with the Google provider.
            return new Address() { HouseNumber = result.AddressComponents.FirstOrDefault(c => c.Types.Contains("street_number"))?.ShortName, Street = result.AddressComponents.FirstOrDefault(c => c.Types.Contains("route"))?.ShortName,
                Latitude = string.IsNullOrEmpty(result?.Geometry?.Location?.Lat) ? null : double.Parse(result.Geometry.Location.Lat, CultureInfo.InvariantCulture), Longitude = string.IsNullOrEmpty(result?.Geometry?.Location?.Lng) ? null : double.Parse(result.Geometry.Location.Lng, CultureInfo.InvariantCulture),
                PostalCode = new PostalCode() { Code = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("postal_code"))?.ShortName, City = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("locality"))?.ShortName, Area = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("administrative_area_level_2"))?.ShortName, State = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("administrative_area_level_1"))?.ShortName, Country = result?.AddressComponents.FirstOrDefault(c => c.Types.Contains("country"))?.ShortName },
                VerificationId = result?.PlaceId, VerificationProvider = AddressLookupOptions.Google };
        }
    }
}
