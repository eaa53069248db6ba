/*
 * Checks whether the current request's user passes the "CompanyAdmin" authorization policy for one
 * company, passing an AuthorizedCompanyContext that carries the company id as the resource.
 */
using System.Threading.Tasks;
using CalvaTra.Server.Core.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

namespace CalvaTra.Server.Core.Services.CompanyDb
{

    public class CompanyUserAuthorizationService
    {
        private readonly IAuthorizationService authorizationService;
        private readonly IHttpContextAccessor accessor;

        public CompanyUserAuthorizationService(IAuthorizationService authorizationService, IHttpContextAccessor accessor)
        {
            this.authorizationService = authorizationService;
            this.accessor = accessor;
        }

        public async Task<bool> AuthorizedAdminAsync(string companyId)
        {
              // The user comes from the accessor's current HttpContext, so this only works during
              // a request; only Succeeded is returned.
              var result =  await authorizationService.AuthorizeAsync(accessor.HttpContext.User,new AuthorizedCompanyContext() {CompanyId = companyId}, "CompanyAdmin");
              return result.Succeeded;


        }

    }
}
