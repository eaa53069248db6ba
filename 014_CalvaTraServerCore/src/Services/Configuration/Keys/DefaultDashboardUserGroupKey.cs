/*
 * Addresses an entry under module "dashboard", namespace "user_group_default", with the user id as
 * Id and the dashboard group id as Key.
 */
namespace CalvaTra.Server.Core.Services.Configuration.Keys
{
    public class DefaultDashboardUserGroupKey : IConfigKey
    {
        /// <summary>
        /// The first argument becomes Key and the second becomes Id, the reverse of parameter
        /// order.
        /// </summary>
        public DefaultDashboardUserGroupKey(string dashboardGroupId, string userId)
        {
            Id = userId;
            Key = dashboardGroupId;
        }

        public string Module => "dashboard";
        public string Namespace => "user_group_default";
        public string Id { get; set; }
        public string Key { get; }
    }
}
