namespace CalvaTra.Server.Features;

/// <summary>
/// Marks the configuration class of an integration (its API keys and the like).
/// </summary>
public interface IIntegrationConfig
{
}
