/*
 * Binds ConfigurationsService to string values addressed by DefaultDashboardUserKey, forwarding
 * only the CompanyDbFactory.
 */
using CalvaTra.Server.Core.Services.Configuration.Keys;

namespace CalvaTra.Server.Core.Services.Configuration
{
    public class DefaultDashboardUserService : ConfigurationsService<string, DefaultDashboardUserKey>
    {
        public DefaultDashboardUserService(CompanyDbFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
