/*
 * Holds the integration ids stored as a feature's configuration value.
 */
using System.Collections.Generic;

namespace CalvaTra.Server.Core.Services.Configuration.Models
{
    public class FeatureIntegrationConfig
    {
        public IEnumerable<string> IntegrationIds { get; set; }
    }
}
