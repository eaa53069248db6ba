using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Authorization.Attributes;
using CalvaTra.Server.Core.Services.Models;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// Reads back the policies a user group of a company grants, in the form of the user policies.
    /// </summary>
    public class GroupAuthorizationService
    {
        private readonly CompanyDbFactory dbFactory;
        private readonly PoliciesService policiesService;
        private readonly ReportAuthorizationService reportAuthorizationService;

        public GroupAuthorizationService(CompanyDbFactory dbFactory, PoliciesService policiesService, ReportAuthorizationService reportAuthorizationService)
        {
            this.dbFactory = dbFactory;
            this.policiesService = policiesService;
            this.reportAuthorizationService = reportAuthorizationService;
        }

        public async Task<List<CompanyAuthorizationPolicy>> GroupPoliciesAsync(string groupId, string companyId)
        {
            using var context = dbFactory.CreateDbContextFromCompanyId(companyId);
            var group = await context.UserGroups.AsNoTracking().FirstOrDefaultAsync(g => g.Id == groupId);
            var groupPolicies = group?.Policies ?? new string[0];

            var policies = Helpers.GetAuthorizationPolicies().SelectMany(p => policiesService.FlattenTree(p))
                .Select(p => new CompanyAuthorizationPolicy { CompanyId = companyId, PolicyId = p.Id, ParentId = p.ParentId, Enabled = groupPolicies.Contains(p.Id), GroupIds = new[] { groupId }, Type = PolicyType.Policy })
                .Where(p => p.Enabled)
                .ToList();

            // The group's report grants follow, as UserPoliciesAsync gives a user's.
            policies.AddRange(await reportAuthorizationService.GetReportAuthorizationsAsync(groupId: groupId));

            return policies;
        }
    }
}
