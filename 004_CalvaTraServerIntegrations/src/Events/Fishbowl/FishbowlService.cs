/*
 * Registers Fishbowl as an event-handler integration under the id "fishbowl", with FishbowlConfig
 * as its settings type.
 */
using CalvaTra.Server.Features;
using CalvaTra.Server.Features.Events;

namespace CalvaTra.Server.Integrations.Events.Fishbowl
{
	public class FishbowlService : IEventHandlerService
	{
		public static IFeatureDescriptor FeatureDescriptor => IEventHandlerService.FeatureDescriptor;
		
		public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor("fishbowl", "Fishbowl",
			"Connects SOLMEREN to Fishbowl for data sharing.", "/images/integrations/fishbowl.png", typeof(FishbowlConfig), typeof(FishbowlService));
		
		/// <summary>
		/// Holds the config passed to the constructor; nothing else is shown on this service.
		/// </summary>
		internal FishbowlConfig Configuration { get; }
		
		public FishbowlService(FishbowlConfig config)
		{
			Configuration = config;
		}

	}
}
