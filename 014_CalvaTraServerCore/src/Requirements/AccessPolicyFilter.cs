/*
 * Decides a policy-id authorization requirement for the current request. A principal with a
 * "SystemAdmin" claim of "true" passes at once. Otherwise the request must carry a company id, and
 * the user loaded through a new service scope must hold either "CompanyAdmin" or the requested
 * policy for that company in the policies cache. The handler never calls Fail, so a miss only
 * leaves the requirement unmet for other handlers to decide.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.Extensions.Hosting;
using CalvaTra.Server.Core.Authorization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;

namespace CalvaTra.Server.Core.Requirements
{
    /// <summary>
    /// Carries the policy id that the handler looks up for the user and company.
    /// </summary>
    public class AccessPolicyReq : IAuthorizationRequirement
    {
        public readonly string PolicyId;
        public AccessPolicyReq(string policyId)
        {
            this.PolicyId = policyId;
        }
    }

    public class AccessPolicyHandler : AuthorizationHandler<AccessPolicyReq>
    {
        /// <summary>
        /// Used only to open a service scope on each call, so UserManager and the cache are
        /// resolved freshly per evaluation.
        /// </summary>
        private readonly IHost host;
        private readonly IHttpContextAccessor contextAccessor;
        private readonly ILogger<AccessPolicyHandler> logger;

        public AccessPolicyHandler(IHost host, IHttpContextAccessor contextAccessor, ILogger<AccessPolicyHandler> logger)
        {
            this.host = host;
            this.contextAccessor = contextAccessor;
            this.logger = logger;
        }
        protected async override Task HandleRequirementAsync(AuthorizationHandlerContext context, AccessPolicyReq requirement)
        {
            // The claim value is lower-cased first, so "True" or "TRUE" also pass, and no company
            // check follows.
            if (context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value.ToLower() == "true"))
            {
                context.Succeed(requirement);
                return;
            }

            // Without a company id there is nothing to look policies up against, so the
            // requirement stays unmet.
            if (!contextAccessor.HttpContext.Request.HasCompanyId())
            {
                return;
            }

            using (var scope = host.Services.CreateScope())
            {
                var userManager = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
                var user = await userManager.GetUserAsync(context.User);
                // A principal that maps to no stored user stays unmet.
                if (user == null)
                {
                    return;
                }
                try
                {
                    var authorizationPoliciesCache = scope.ServiceProvider.GetRequiredService<UserAuthorizationPoliciesCache>();
                    var companyId = contextAccessor.HttpContext.Request.GetCompanyId();
                    // "CompanyAdmin" acts as a superset: holding it passes every policy id for
                    // that company.
                    if (authorizationPoliciesCache.UserHasPolicy(user.Id, companyId, "CompanyAdmin") || authorizationPoliciesCache.UserHasPolicy(user.Id, companyId, requirement.PolicyId))
                    {
                        context.Succeed(requirement);
                    }
                }
                catch (Exception ex)
                {
                    // A failed lookup is logged and swallowed, so the outcome is the same as a
                    // missing policy.
                    logger.LogError(ex, $"An exception occured while looking up policies for user: {user.NormalizedUserName}.");
                }
            }
        }
    }
}
