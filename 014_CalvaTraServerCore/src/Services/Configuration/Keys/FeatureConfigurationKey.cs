/*
 * Addresses a feature's fixed "enabled" entry in module "features", using the feature id as
 * Namespace.
 */
using System;

namespace CalvaTra.Server.Core.Services.Configuration.Keys
{
    public class FeatureConfigurationKey : IConfigKey
    {
        public FeatureConfigurationKey(string featureId)
        {
            Namespace = featureId;
        }

        public string Module => "features";
        public string Namespace { get; }
        /// <summary>
        /// Id is fixed and read-only in practice; assigning it throws NotSupportedException.
        /// </summary>
        public string Id
        {
            get => "";
            set => throw new NotSupportedException();
        }
        public string Key => "enabled";
    }
}
