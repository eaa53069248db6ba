/*
 * Addresses one integration's "configuration" entry in module "integrations", with the feature id
 * as Namespace and the integration id as Id.
 */
using System;

namespace CalvaTra.Server.Core.Services.Configuration.Keys
{
    public class IntegrationConfigurationKey : IConfigKey
    {
        public IntegrationConfigurationKey(string featureId, string integrationId, Type type)
        {
            Namespace = featureId;
            Id = integrationId;
            Type = type;
        }

        public string Module => "integrations";

        public string Namespace { get; }

        public string Id { get; set; }

        public string Key => "configuration";

        /// <summary>
        /// Replaces the IConfigKey default of null with the type given to the constructor.
        /// </summary>
        public Type Type { get; }
    }
}
