/*
 * Binds ConfigurationsService to FeatureIntegrationConfig values addressed by
 * FeatureConfigurationKey, so each feature's entry holds its integration ids.
 */
using CalvaTra.Server.Core.Services.Configuration.Keys;
using CalvaTra.Server.Core.Services.Configuration.Models;

namespace CalvaTra.Server.Core.Services.Configuration
{
    public class FeatureConfigurationService : ConfigurationsService<FeatureIntegrationConfig,FeatureConfigurationKey>
    {
        public FeatureConfigurationService(CompanyDbFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
