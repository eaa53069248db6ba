/*
 * Decides whether the current principal is a system admin, a company admin or a company associate
 * for the company id on the request. Stored users are checked against the policies cache. When the
 * principal maps to no stored user, its own claims are checked instead. Each passing branch calls
 * Succeed and returns. An unmet case simply returns without calling Fail.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Server.Core.Requirements
{
    /// <summary>
    /// Marker requirement with no data; the handler reads everything from the principal and the
    /// request.
    /// </summary>
    public class AdminOrAssociateReq : IAuthorizationRequirement
    {
    }

    public class IsAdminOrAssociate : AuthorizationHandler<AdminOrAssociateReq>
    {
        private readonly IHttpContextAccessor httpContextAccessor;
        /// <summary>
        /// Injected directly, unlike UserManager, which comes from a per-call scope.
        /// </summary>
        private readonly UserAuthorizationPoliciesCache policiesCache;
        private readonly IHost host;

        public IsAdminOrAssociate(IHttpContextAccessor httpContextAccessor, UserAuthorizationPoliciesCache policiesCache, IHost host)
        {
            this.httpContextAccessor = httpContextAccessor;
            this.policiesCache = policiesCache;
            this.host = host;
        }
        protected async override Task HandleRequirementAsync(AuthorizationHandlerContext context, AdminOrAssociateReq requirement)
        {
            using (var scope = host.Services.CreateScope())
            {
                var userManager = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
                // The user is loaded before the admin check, so the store lookup runs even for
                // system admins.
                var user = await userManager.GetUserAsync(context.User);
                // HasClaim(type, value) compares the value exactly, so only "true" in this casing
                // passes here.
                if (context.User.HasClaim("SystemAdmin", "true"))
                {
                    context.Succeed(requirement);
                    return;
                }

                if (!httpContextAccessor.HttpContext.Request.HasCompanyId())
                {
                    return;
                }

                var companyId = httpContextAccessor.HttpContext.Request.GetCompanyId();
                // A company id can be present yet blank; a blank id is treated as no company.
                if (string.IsNullOrWhiteSpace(companyId))
                {
                    return;
                }

                if (user != null)
                {
                    // The cache is queried once per role; a user holding either role for this
                    // company passes.
                    if (policiesCache.GetUserPoliciesForCompany(user.Id, companyId).Any(p => p.PolicyId == "CompanyAdmin"))
                    {
                        context.Succeed(requirement);
                        return;
                    }
                    else if (policiesCache.GetUserPoliciesForCompany(user.Id, companyId).Any(p => p.PolicyId == "CompanyAssociate"))

                    {
                        context.Succeed(requirement);
                        return;
                    }
                }
                else
                {
                    // Fallback for principals with no stored user: any "scope" claim whose value
                    // contains "shopping-cart" passes for every company. Otherwise a
                    // "CompanyAdmin" or "Associate" claim must equal the id, e.g. an "Associate"
                    // claim of "c42" passes for company "c42" but not for "c43".
                    if (context.User.HasClaim(c => c.Type == "scope" && c.Value.Contains("shopping-cart")))
                    {
                        context.Succeed(requirement);
                        return;
                    }
                    else if (context.User.HasClaim("CompanyAdmin", companyId))
                    {
                        context.Succeed(requirement);
                        return;
                    }
                    else if (context.User.HasClaim("Associate", companyId))
                    {
                        context.Succeed(requirement);
                        return;
                    }
                }
            }
        }
    }
}
