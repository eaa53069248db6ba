/*
 * Geocodes one address through the Here geocode endpoint. The static descriptors tie the id "here"
 * to HereAddressLookupConfig and HereAddressLookupService, so the host can build the config and
 * pass it to the constructor. GetLocationAsync turns the address into a query with
 * Helpers.ResolveAddress and sends a GET with the key. It deserializes the JSON reply into
 * HereMapsResult and maps the first item onto the shared lookup Address, splitting the postal code
 * into code and extension. A reply that deserializes to null, or one with no items, raises an
 * exception instead of returning a partial address.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Features;
using CalvaTra.Server.Features.AddressLookup;
using CalvaTra.Server.Features.Mapping;
using Newtonsoft.Json;

namespace CalvaTra.Server.Integrations.AddressLookup.Here
{
	public class HereAddressLookupConfig : IIntegrationConfig
	{
		public string ApiKey { get; set; }

		/// <summary>The geocoding endpoint (a setting; the default is Here's own).</summary>
		public string Url { get; set; } = "https://discover.search.hereapi.com/v1/geocode";
	}
	
	public class HereAddressLookupService : IAddressLookupService
	{
		public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;
		
		/// <summary>
		/// isDefault and requiresConfiguration are left at false, so this integration is neither
		/// the default nor marked as needing setup.
		/// </summary>
		public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor("here", "Here Address Lookup",
			"Provides access to the Here Maps APIs for verifying and geocoding addresses.", "/images/integrations/here.png", typeof(HereAddressLookupConfig), typeof(HereAddressLookupService));

		public HereAddressLookupService(HereAddressLookupConfig config)
		{
			Configuration = config;
		}

		public HereAddressLookupConfig Configuration { get; set; }
		
		public async Task<CalvaTra.DataModels.Addresses.Lookup.Address> GetLocationAsync(string address = null, CalvaTra.DataModels.Addresses.Address parsed = null)
		{
			// Only the query text is URL-encoded; the key is appended as it is. A null from
			// ResolveAddress encodes to null, so the request goes out with an empty q.
			var request = WebRequest.Create(Configuration.Url + "?q=" + HttpUtility.UrlEncode(Helpers.ResolveAddress(address, parsed)) + "&apiKey=" + Configuration.ApiKey);
			
			using var response = await request.GetResponseAsync();
			using var stream = response.GetResponseStream();
			using var reader = new StreamReader(stream);
			
			var results = JsonConvert.DeserializeObject<HereMapsResult>(await reader.ReadToEndAsync());
			
			// Null comes back when the body is empty or the JSON literal null.
			if (results == null)
			{
				throw new Exception("Here address search was not successful. Please verify that your API key is correct.");
			}

			// Items defaults to an empty array, so a reply without an items field lands here as
			// "no results".
			if (results.Items.Length == 0)
			{
				throw new Exception("Here address search did not return any results.");
			}
				
			// Only the first item is used; later matches are dropped.
			var result = results.Items.First();
			// Example: "12345-6789" gives Code "12345" and PostalExtension "6789"; a missing
			// postal code becomes "", giving Code "" and no extension.
			var zip = (result?.Address?.Postalcode ?? "").Split("-");

			var locationResult = new CalvaTra.DataModels.Addresses.Lookup.Address
			{
				Street = result?.Address?.Street,
				HouseNumber = result?.Address?.HouseNumber,
				Latitude = result?.Position?.Lat,
				Longitude = result?.Position?.Lng,
				PostalCode = new PostalCode
				{
					Code = zip.First(),
					City = result?.Address?.City,
					Area = result?.Address?.County,
					State = result?.Address?.StateCode,
					Country = result?.Address?.CountryCode
				},
				PostalExtension = zip.Length > 1 ? zip[1] : null,
				VerificationId = result?.Id,
				VerificationProvider = AddressLookupOptions.Here
			};

			return locationResult;
		}
	}

	public class HereMapsResult
	{
		/// <summary>
		/// Starts empty rather than null so the length check in GetLocationAsync works when the
		/// reply omits the field.
		/// </summary>
		public HereMapsItem[] Items { get; set; } = Array.Empty<HereMapsItem>();
	}

	public class HereMapsPosition
	{
		public double Lat { get; set; }
		public double Lng { get; set; }
	}

	public class HereMapsItem
	{
		public string Id { get; set; }
		public HereMapsAddress Address { get; set; }
		public HereMapsPosition Position { get; set; }
	}

	/// <summary>
	/// Postalcode binds the json "postalCode", since names are matched without regard to case.
	/// </summary>
	public class HereMapsAddress
	{
		public string Street { get; set; }
		public string HouseNumber { get; set; }
		public string Postalcode { get; set; }
		public string City { get; set; }
		public string County { get; set; }
		public string StateCode { get; set; }
		public string CountryCode { get; set; }
	}
}
