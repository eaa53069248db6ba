/*
 * Immutable metadata holder that the feature interfaces create in their static FeatureDescriptor
 * properties.
 */
namespace CalvaTra.Server.Features;

public class FeatureDescriptor : IFeatureDescriptor
{
    public FeatureDescriptor(string id, string name, string description, string label, bool allowMultiple = false)
    {
        Id = id;
        Name = name;
        Description = description;
        Label = label;
        // Omitting the fifth argument leaves AllowMultiple false.
        AllowMultiple = allowMultiple;
    }

    public string Id { get; }
    public string Name { get; }
    public string Description { get; }
    /// <summary>
    /// Label is a separate display string from Name, for example "Map" versus "Maps".
    /// </summary>
    public string Label { get; }

    public bool AllowMultiple { get; }
}
