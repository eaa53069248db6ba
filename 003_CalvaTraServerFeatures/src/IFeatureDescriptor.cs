/*
 * Read-only feature metadata contract, implemented by FeatureDescriptor.
 */
namespace CalvaTra.Server.Features;

public interface IFeatureDescriptor
{
    string Id { get; }
    string Name { get; }
    string Label { get; }
    string Description { get; }
    bool AllowMultiple { get; }
}
