/*
 * Both HotChocolate entry points lead to one private check, which reads the caller's
 * ClaimsPrincipal from the request's context data under the key "ClaimsPrincipal". The
 * single-directive form passes the field's middleware context as the policy resource. The list
 * form passes the AuthorizationContext instead. The check runs in a fixed order: authentication,
 * then roles, then the policy lookup, then the policy evaluation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using HotChocolate.Authorization;
using HotChocolate.Resolvers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Server.Core.GraphQL
{
    /// <summary>
    /// Checks HotChocolate's [Authorize] (and .Authorize("policy")) against the ASP.NET Core policies, as the
    /// package HotChocolate.AspNetCore.Authorization did for HotChocolate 11/12: an unauthenticated caller is
    /// refused unless the field's policy lets anyone in; roles are checked with IsInRole; a policy is evaluated by
    /// IAuthorizationService with the resolver context as resource.
    /// </summary>
    public class AspNetCoreAuthorizationHandler : HotChocolate.Authorization.IAuthorizationHandler
    {
        public ValueTask<AuthorizeResult> AuthorizeAsync(IMiddlewareContext context, AuthorizeDirective directive, CancellationToken cancellationToken = default)
        {
            return AuthorizeAsync(context.ContextData, context.Services, context, directive);
        }

        /// <summary>
        /// Directives are checked in list order, and the result of the first one that is not
        /// Allowed is returned; an empty list yields Allowed.
        /// </summary>
        public async ValueTask<AuthorizeResult> AuthorizeAsync(AuthorizationContext context, IReadOnlyList<AuthorizeDirective> directives, CancellationToken cancellationToken = default)
        {
            foreach (AuthorizeDirective directive in directives)
            {
                AuthorizeResult result = await AuthorizeAsync(context.ContextData, context.Services, context, directive);
                if (result != AuthorizeResult.Allowed)
                {
                    return result;
                }
            }
            return AuthorizeResult.Allowed;
        }

        private static async ValueTask<AuthorizeResult> AuthorizeAsync(IDictionary<string, object> contextData, System.IServiceProvider services, object resource, AuthorizeDirective directive)
        {
            // A missing entry and a value of another type both count as no principal.
            ClaimsPrincipal principal = contextData.TryGetValue(nameof(ClaimsPrincipal), out object value) ? value as ClaimsPrincipal : null;
            // A principal whose identities are all unauthenticated, such as one holding an empty
            // ClaimsIdentity, is treated as anonymous.
            bool authenticated = principal != null && principal.Identities.Any(i => i.IsAuthenticated);
            // An unauthenticated caller gets only what a policy lets anyone have (such as "AllowAnonymous").
            if (!authenticated && string.IsNullOrWhiteSpace(directive.Policy))
            {
                return AuthorizeResult.NotAuthenticated;
            }

            // Roles are checked only for authenticated callers, so an anonymous caller who gets
            // past the check above is judged by the policy alone. One matching role is enough:
            // with Roles [Admin, Manager], a caller in Manager passes.
            if (authenticated && directive.Roles is { Count: > 0 } && !directive.Roles.Any(principal.IsInRole))
            {
                return AuthorizeResult.NotAllowed;
            }

            if (string.IsNullOrWhiteSpace(directive.Policy))
            {
                return AuthorizeResult.Allowed;
            }

            IAuthorizationPolicyProvider policyProvider = services.GetRequiredService<IAuthorizationPolicyProvider>();
            AuthorizationPolicy policy = await policyProvider.GetPolicyAsync(directive.Policy);
            // A policy name the provider does not know is reported as its own result, not as a
            // denial.
            if (policy == null)
            {
                return AuthorizeResult.PolicyNotFound;
            }

            IAuthorizationService authorizationService = services.GetRequiredService<IAuthorizationService>();
            // An anonymous caller is evaluated as an empty principal, so policy handlers get a
            // principal even when no one is signed in.
            AuthorizationResult result = await authorizationService.AuthorizeAsync(principal ?? new ClaimsPrincipal(new ClaimsIdentity()), resource, policy);
            // A failed policy gives NotAuthenticated for an anonymous caller and NotAllowed for a
            // signed-in one, so the two cases stay distinct.
            return result.Succeeded ? AuthorizeResult.Allowed : authenticated ? AuthorizeResult.NotAllowed : AuthorizeResult.NotAuthenticated;
        }
    }
}
