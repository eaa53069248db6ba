/*
 * A blank map integration flagged as default, with empty texts and string as config type; it never
 * supplies an API key.
 */
using CalvaTra.Server.Features;
using CalvaTra.Server.Features.Mapping;

namespace CalvaTra.Server.Integrations.Mapping
{
	class UnsetMapService : IMapService
	{
		public static IFeatureDescriptor FeatureDescriptor => IMapService.FeatureDescriptor;
		
		public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor("", "", "", "", typeof(string), typeof(UnsetMapService), true);
		
		public string GetApiKey() => null;
	}
}
