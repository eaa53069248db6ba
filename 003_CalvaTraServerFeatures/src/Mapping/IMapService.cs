/*
 * Map feature contract that exposes an API key, described by a single-instance "map" descriptor.
 */
namespace CalvaTra.Server.Features.Mapping;

public interface IMapService : IFeature
{
    string GetApiKey();

    public static IFeatureDescriptor FeatureDescriptor =>
        new FeatureDescriptor("map", "Maps", "Show visual maps within the application.", "Map");
}
