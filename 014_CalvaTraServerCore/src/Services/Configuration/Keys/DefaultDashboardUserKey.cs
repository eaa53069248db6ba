/*
 * Addresses an entry under module "dashboard", namespace "user_default"; the group id becomes Key
 * and the user id becomes Id.
 */
namespace CalvaTra.Server.Core.Services.Configuration.Keys
{
    public class DefaultDashboardUserKey : IConfigKey
    {
        public DefaultDashboardUserKey(string groupId, string userId)
        {
            Key = groupId;
            Id = userId;
        }

        public string Module => "dashboard";
        public string Namespace => "user_default";
        public string Id { get; set; }
        public string Key { get; }
    }
}
