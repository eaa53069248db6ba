using CalvaTra.Server.Features;

namespace CalvaTra.Server.Integrations.AddressLookup.Google
{
	/// <summary>
	/// Holds only the key used for lookup requests; the settings binder sets it.
	/// </summary>
	public class GoogleAddressLookupConfig : IIntegrationConfig
	{
		public string ApiKey { get; set; }

		/// <summary>The geocoding endpoint (a setting; the default is Google's own).</summary>
		public string Url { get; set; } = "https://maps.googleapis.com/maps/api/geocode/json";
	}
}
