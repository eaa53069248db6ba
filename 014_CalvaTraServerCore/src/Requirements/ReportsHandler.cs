/*
 * Grants report access if the user passes the "CompanyAdmin" policy; otherwise it takes the report
 * id and user name from the resource (or the signed-in user's name) and lets the legacy report
 * check decide.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Data.Abstract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

namespace CalvaTra.Server.Core.Requirements;

public class ReportsHandler : AuthorizationHandler<ReportsReq>
{
    private readonly IHost host;

    public ReportsHandler(IHost host)
    {
        this.host = host;
    }
    
    protected override async Task HandleRequirementAsync(
        AuthorizationHandlerContext context, ReportsReq requirement)
    {
        // Each call opens its own scope so scoped services can be resolved from the host's root
        // provider.
        var scope = host.Services.CreateScope();
        var authorizationService = scope.ServiceProvider.GetRequiredService<IAuthorizationService>();
        var authorized = await authorizationService.AuthorizeAsync(context.User, context.Resource!, "CompanyAdmin");
        
        if (authorized.Succeeded)
        {
            context.Succeed(requirement);
            return;
        }
        
        var legacyReportAuthorizationService = scope.ServiceProvider.GetRequiredService<LegacyReportAuthorizationService>();

        // Read through dynamic binding, so the resource must expose ReportId and Username at
        // runtime or binding throws.
        dynamic resource = context.Resource!;
        var reportId = resource.ReportId.ToString();
        
        // Names are Unicode-normalized (Form C by default) before the lookup.
        var userName = resource.Username != null
            ? resource.Username.Normalize()
            : context.User.Identity!.Name!.Normalize();
        var userManager = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
        var user = await userManager.FindByNameAsync(userName);
        var isAuthorized = await legacyReportAuthorizationService.IsAuthorized(user.Id, reportId);
        if (isAuthorized)
        {
            context.Succeed(requirement);
            return;
        }
        
        // Fail makes the whole authorization fail, even if other handlers succeed.
        context.Fail();
    }
}
