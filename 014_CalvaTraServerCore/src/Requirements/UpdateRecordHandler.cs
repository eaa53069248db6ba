/*
 * Authorizes record updates at three tiers, with one ASP.NET Core handler for each requirement
 * type. Every handler grants access at once to a user whose SystemAdmin claim is exactly "true".
 * Otherwise it sends the identity name and the requirement's Screen to the matching MayUpdate
 * method of RecordRightsAuthorizationService. A handler that finds no right simply returns, so the
 * requirement stays unmet unless another handler succeeds it.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using CalvaTra.Server.Core.Services;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Server.Core.Requirements
{
    public class UpdateRecordHandler : AuthorizationHandler<UpdateRecordReq>
    {
        private readonly RecordRightsAuthorizationService authService;
        public UpdateRecordHandler(IHost host)
        {
            // The service comes from a scope opened once at construction. That one instance serves
            // every authorization check this handler runs.
            authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, UpdateRecordReq requirement)
        {
            // The admin test is an exact, case-sensitive string match on both claim type and
            // value.
            bool ok = context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true");

            // The service call happens only for non-admins, and it receives the user's identity
            // name together with the requirement's Screen.
            if (!ok)
                ok = await authService.MayUpdate(context.User.Identity.Name, requirement.Screen);

            // A false result leaves the context untouched rather than failing it, so other
            // handlers may still grant access.
            if (ok)
                context.Succeed(requirement);
        }
    }

    /// <summary>
    /// Mirrors UpdateRecordHandler, but non-admins are checked through MayUpdateL1.
    /// </summary>
    public class UpdateRecordL1Handler : AuthorizationHandler<UpdateRecordL1Req>
    {
        private readonly RecordRightsAuthorizationService authService;
        public UpdateRecordL1Handler(IHost host)
        {
            authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, UpdateRecordL1Req requirement)
        {
            bool ok = context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true");

            if(!ok)
                ok = await authService.MayUpdateL1(context.User.Identity.Name, requirement.Screen);

            if (ok)
                context.Succeed(requirement);
        }
    }

    /// <summary>
    /// Mirrors UpdateRecordHandler, but non-admins are checked through MayUpdateL2.
    /// </summary>
    public class UpdateRecordL2Handler : AuthorizationHandler<UpdateRecordL2Req>
    {
        private readonly RecordRightsAuthorizationService authService;
        public UpdateRecordL2Handler(IHost host)
        {
            authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, UpdateRecordL2Req requirement)
        {
            bool ok = context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true");

            if(!ok)
                ok = await authService.MayUpdateL2(context.User.Identity.Name, requirement.Screen);

            if (ok)
                context.Succeed(requirement);
        }
    }
}
