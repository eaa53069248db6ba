/*
 * Carries no data; a policy names it and some handler must succeed it.
 */
using Microsoft.AspNetCore.Authorization;

namespace CalvaTra.Server.Core.Requirements
{
    public class ReportsReq : IAuthorizationRequirement
    {
    }
}
