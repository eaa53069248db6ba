/*
 * Read-only integration metadata, including configuration type, implementing type and default
 * flag.
 */
using System;

namespace CalvaTra.Server.Features;

public interface IIntegrationDescriptor
{
    string Id { get; }
    string Name { get; }
    string Description { get; }
    string Icon { get; }

    Type ConfigurationType { get; }
    Type Type { get; }

    bool IsDefault { get; }
}
