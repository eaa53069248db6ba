/*
 * Base feature interface; its static descriptors throw unless a derived interface declares its own
 * static member with the same name.
 */
using System;

namespace CalvaTra.Server.Features;

public interface IFeature
{
    public static IFeatureDescriptor FeatureDescriptor => throw new NotImplementedException("You must implement IFeatureDescriptor!");
    
    public static IIntegrationDescriptor IntegrationDescriptor => throw new NotImplementedException("You must implement IIntegrationDescriptor");
}
