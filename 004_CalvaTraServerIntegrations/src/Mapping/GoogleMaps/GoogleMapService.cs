/*
 * Supplies the Google Maps API key to the map feature. The descriptors tie the id "google" to
 * GoogleMapsConfig, and GetApiKey hands back the key from the config given at construction.
 */
using CalvaTra.Server.Features;
using CalvaTra.Server.Features.Mapping;

namespace CalvaTra.Server.Integrations.Mapping.GoogleMaps
{
	public class GoogleMapsConfig : IIntegrationConfig
	{
		public string ApiKey { get; set; }
	}
	class GoogleMapsService : IMapService
	{
		public static IFeatureDescriptor FeatureDescriptor => IMapService.FeatureDescriptor;
		
		public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor("google", "Google Maps",
		"Utilizes the Google Maps API to display maps.", "/images/integrations/google_maps.png", typeof(GoogleMapsConfig), typeof(GoogleMapsService));
		
		public GoogleMapsService(GoogleMapsConfig config)
		{
			Configuration = config;
		}

		
		GoogleMapsConfig Configuration { get; }

		/// <summary>
		/// Returns whatever key the config holds, including null when none was set.
		/// </summary>
		public string GetApiKey() => Configuration.ApiKey;
	}
}
