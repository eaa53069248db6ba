/*
 * Binds ConfigurationsService to string values addressed by DefaultDashboardUserGroupKey; the
 * constructor only forwards the CompanyDbFactory.
 */
using CalvaTra.Server.Core.Services.Configuration.Keys;

namespace CalvaTra.Server.Core.Services.Configuration
{
    public class DefaultDashboardUserGroupService : ConfigurationsService<string, DefaultDashboardUserGroupKey>
    {
        public DefaultDashboardUserGroupService(CompanyDbFactory dbFactory) : base(dbFactory)
        {
        }


    }
}
