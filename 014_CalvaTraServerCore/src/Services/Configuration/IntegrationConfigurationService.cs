/*
 * Binds ConfigurationsService to dynamic values addressed by IntegrationConfigurationKey, whose
 * Type names the expected value type.
 */
using CalvaTra.Server.Core.Services.Configuration.Keys;

namespace  CalvaTra.Server.Core.Services.Configuration
{
    public class IntegrationConfigurationService : ConfigurationsService<dynamic,IntegrationConfigurationKey>
    {
        public IntegrationConfigurationService(CompanyDbFactory dbFactory) : base(dbFactory)
        {

 
        }

    }



}
