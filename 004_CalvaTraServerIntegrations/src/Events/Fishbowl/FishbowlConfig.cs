using CalvaTra.Server.Features;

namespace CalvaTra.Server.Integrations.Events.Fishbowl
{
	/// <summary>
	/// The Fishbowl integration's configuration. FishbowlService reads none of its settings yet,
	/// so it holds none.
	/// </summary>
	public class FishbowlConfig : IIntegrationConfig
	{
	}
}
