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
    public class ReadRecordHandler : AuthorizationHandler<ReadRecordReq>
    {
        private readonly RecordRightsAuthorizationService authService;
        public ReadRecordHandler(IHost host)
        {
            // The rights service is resolved once, from a scope created here. It is held for the
            // handler's whole lifetime instead of being resolved per request.
            authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, ReadRecordReq requirement)
        {
            // Claim type and value are compared with ordinal, case-sensitive equality, so a value
            // of "True" or "1" does not count as admin.
            bool ok = context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true");

            // Admins short-circuit here, so the rights service is never queried for them.
            if (!ok)
                ok = await authService.MayRead(context.User.Identity.Name, requirement.Screen);

            // Denial never calls Fail, so other handlers for the same requirement can still grant
            // it.
            if (ok)
                context.Succeed(requirement);
        }
    }

    /// <summary>
    /// Same flow as ReadRecordHandler, but the non-admin check goes through MayReadL1.
    /// </summary>
    public class ReadRecordL1Handler : AuthorizationHandler<ReadRecordL1Req>
    {
        private readonly RecordRightsAuthorizationService authService;
        public ReadRecordL1Handler(IHost host)
        {
            authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, ReadRecordL1Req requirement)
        {
            bool ok = context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true");

            if(!ok)
                ok = await authService.MayReadL1(context.User.Identity.Name, requirement.Screen);

            if (ok)
                context.Succeed(requirement);
        }
    }

    /// <summary>
    /// Same flow again, with the non-admin check going through MayReadL2.
    /// </summary>
    public class ReadRecordL2Handler : AuthorizationHandler<ReadRecordL2Req>
    {
        private readonly RecordRightsAuthorizationService authService;
        public ReadRecordL2Handler(IHost host)
        {
            authService = host.Services.CreateScope().ServiceProvider.GetRequiredService<RecordRightsAuthorizationService>();
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, ReadRecordL2Req requirement)
        {
            bool ok = context.User.HasClaim(c => c.Type == "SystemAdmin" && c.Value == "true");

            if(!ok)
                ok = await authService.MayReadL2(context.User.Identity.Name, requirement.Screen);
                
            if (ok)
                context.Succeed(requirement);
        }
    }
}
