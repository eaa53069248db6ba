/*
 * Geocodes one address through the Melissa address check endpoint. The static descriptors tie the
 * id "melissa" to MelissaAddressLookupConfig and MelissaAddressLookupService. GetLocationAsync
 * builds a free-form query from Helpers.ResolveAddress and sends it with the key as id. It reads a
 * JSON array of MelissaSearch records and maps the first onto the shared lookup Address.
 * Coordinates arrive as strings and are parsed here. A null or empty reply raises an exception.
 */
using System;
using System.Globalization;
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

namespace CalvaTra.Server.Integrations.AddressLookup.Melissa
{
	public class MelissaAddressLookupConfig : IIntegrationConfig
	{
		public string ApiKey { get; set; }

		/// <summary>The address check endpoint (a setting; the default is Melissa's own).</summary>
		public string Url { get; set; } = "https://www.melissa.com/v2/lookups/addresscheck/address/";
	}
	
	public class MelissaAddressLookupService : IAddressLookupService
	{
		public static IFeatureDescriptor FeatureDescriptor => IAddressLookupService.FeatureDescriptor;
		
		public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor("melissa", "Melissa Address Lookup",
			"Provides access to the Melissa APIs for verifying and geocoding addresses.", "/images/integrations/melissa.png", typeof(MelissaAddressLookupConfig), typeof(MelissaAddressLookupService));

		public MelissaAddressLookupService(MelissaAddressLookupConfig config)
		{
			Configuration = config;
		}

		public MelissaAddressLookupConfig Configuration { get; set; }
		
		public async Task<CalvaTra.DataModels.Addresses.Lookup.Address> GetLocationAsync(string address = null, CalvaTra.DataModels.Addresses.Address parsed = null)
		{
			// fmt=json asks for a JSON reply; the key travels unencoded in the id parameter while
			// the address text is URL-encoded.
			var request = WebRequest.Create(Configuration.Url + "?freeForm=" + HttpUtility.UrlEncode(Helpers.ResolveAddress(address, parsed)) + "&fmt=json&id=" + Configuration.ApiKey);
			
			using var response = await request.GetResponseAsync();
			using var stream = response.GetResponseStream();
			using var reader = new StreamReader(stream);
			
			// The reply body is a bare JSON array, not an object wrapping one.
			var results = JsonConvert.DeserializeObject<MelissaSearch[]>(await reader.ReadToEndAsync());
				
			if (results == null)
			{
				throw new Exception("Melissa address search was not successful. Please verify that your API key is correct.");
			}

			// An empty array means the lookup ran but matched nothing, which is reported apart
			// from a failed call.
			if (results.Length == 0)
			{
				throw new Exception("Melissa address search did not return any results.");
			}
				
			// Latitude and longitude are parsed with the invariant culture, so "40.5" reads the
			// same on any server locale. A null or empty value gives a null coordinate, and a
			// non-numeric one throws FormatException. PostalExtension is never set, so it keeps
			// its default.
			var result = results.First();

			// The reply's fields map onto the address; the postal code comes from its PostalCode field.
			var locationResult = new CalvaTra.DataModels.Addresses.Lookup.Address
			{
				Street = result.AddressStreetName,
				HouseNumber = result.AddressHouseNumber,
				Longitude = string.IsNullOrEmpty(result.Longitude) ? default(double?) : double.Parse(result.Longitude, CultureInfo.InvariantCulture),
				Latitude = string.IsNullOrEmpty(result.Latitude) ? default(double?) : double.Parse(result.Latitude, CultureInfo.InvariantCulture),
				PostalCode = new PostalCode
				{
					Code = result.PostalCode,
					City = result.City,
					Area = result.CountyName,
					State = result.State,
					Country = result.CountryCode
				},
				VerificationId = result.MelissaAddressKey,
				VerificationProvider = AddressLookupOptions.Melissa
			};

			return locationResult;
		}
	}

	/// <summary>
	/// One record of the address check reply; the member names are the json names.
	/// </summary>
	public class MelissaSearch
	{
		/// <summary>
		/// All fields are strings, coordinates included; conversion happens in GetLocationAsync.
		/// </summary>
		public string AddressHouseNumber { get; set; }
		public string AddressStreetName { get; set; }
		public string City { get; set; }
		public string CountyName { get; set; }
		public string State { get; set; }
		public string PostalCode { get; set; }
		public string CountryCode { get; set; }
		public string Latitude { get; set; }
		public string Longitude { get; set; }
		public string MelissaAddressKey { get; set; }
	}
}
