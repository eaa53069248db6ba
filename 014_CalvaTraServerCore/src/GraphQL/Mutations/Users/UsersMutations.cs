/*
 * GraphQL mutations that let callers edit, confirm, reset, unlock, delete and promote user
 * accounts, each running on its own through ASP.NET Core Identity's UserManager or the database
 * context. UserUpdate and UserEmailConfirm share one memory-cache entry per user, the e-mail
 * confirmation status. UserUpdate removes it when the address changes, and UserEmailConfirm sets
 * it to "EmailConfirming" after sending a confirmation mail. Each method is guarded by a named
 * authorization policy.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Identity.Services;
using CalvaTra.Server.Core.Areas.Users.Services;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Types;
using HotChocolate.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.GraphQL.Mutations.Users.Inputs;
using CalvaTra.Events.Cache;
using Microsoft.Extensions.Caching.Memory;
using CalvaTra.Server.Core.GraphQL.Queries.Users;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Users
{
    /// <summary>
    /// Adds these methods as fields of the root Mutations type rather than declaring a separate
    /// type.
    /// </summary>
    [ExtendObjectType(typeof(Mutations))]
    public class UsersMutations
    {
        [HotChocolate.Authorization.Authorize(Policy = "CompanyAdmin")]
        /// <summary>
        /// Executes the changes to the user.
        /// This can be done as either a site admin, or a company admin.
        /// </summary>
        /// <param name="input">Contains values of the user to update as either an
        /// administrator or company admin.</param>
        /// <param name="context">Connection to the local SQL database.</param>
        /// <returns>Returns the User object.</returns>
        public async Task<User> UserUpdate(
            UserUpdateInput input,
            [Service] ApplicationDbContext context,
            [Service] IMemoryCache memoryCache,
            [Service] UserManager<User> userManager)
        {
            // FindAsync looks up by primary key, so input.Id must be the user's key.
            var user = await context.Users.FindAsync(input.Id);

            if (user == null)
            {
                throw new ArgumentException("No user with id " + input.Id + " exists.");
            }

            // A new address makes any cached confirmation state for the old one meaningless, so
            // the entry is dropped before the save.
            if(user.Email != input.Email)
            {
                memoryCache.Remove(CacheHelpers.GenerateKey(user.Id, "-email-confirmation-status"));
            }

            user.UserName = input.Username;
            user.Email = input.Email;
            user.PhoneNumber = input.PhoneNumber;
            user.DefaultCompanyId = input.DefaultCompanyId;
            // Saved through the user manager, which keeps the normalized name and e-mail (sign-in, look-ups) in step.
            var updated = await userManager.UpdateAsync(user);

            // All Identity errors become one exception message joined by spaces, e.g. "Name
            // taken." and "Email invalid." give "Name taken. Email invalid.".
            if (!updated.Succeeded)
            {
                throw new ArgumentException(string.Join(" ", updated.Errors.Select(e => e.Description)));
            }

            return user;
        }

        [HotChocolate.Authorization.Authorize(Policy = "AdminOrAssociate")]
        public async Task<Result> UserEmailConfirm(string userId, string email,
            [Service] IHttpContextAccessor accessor,
            [Service] UserManager<User> userManager,
            [Service] IMemoryCache memoryCache,
            [Service] IAccountEmailSender emailSender,
            [Service] LinkGenerator linkGenerator)
        {

            // Rejects a null or empty address before any user lookup or token generation.
            if (string.IsNullOrEmpty(email))
            {
                throw new Exception("Email is required.");
            }

            // The caller's own account is loaded only to decide ChangedByAdmin in the mail.
            var currentUser = await userManager.GetUserAsync(accessor.GetUser());
            var user = await userManager.FindByIdAsync(userId);
            // The confirm page of this server, with the code encoded as that page reads it (as the profile page sends it).
            var code = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(await userManager.GenerateEmailConfirmationTokenAsync(user)));
            // The link carries area, userId and the encoded code as route values for the Identity
            // ConfirmEmail page.
            var callbackUrl = linkGenerator.GetUriByPage(accessor.HttpContext, "/Account/ConfirmEmail", null, new { area = "Identity", userId = user.Id, code });

            // The token and link are built before the new address is stored and saved.
            user.Email = email;
            await userManager.UpdateAsync(user);

            await emailSender.SendAccountConfirmationAsync(new AccountTemplateData
            {
                CallbackUrl = callbackUrl,
                ChangedByAdmin = currentUser.UserName.ToLower() != user.UserName.ToLower(),
                Email = user.Email,
                Username = user.UserName
            });

            // Written with no expiry options, under the same key that UserUpdate removes on an
            // address change.
            memoryCache.Set(CacheHelpers.GenerateKey(user.Id, "-email-confirmation-status"), "EmailConfirming");

            return Result.Ok();
        }

        [HotChocolate.Authorization.Authorize(Policy = "SystemAdmin")]
        public async Task<Result> UserPasswordReset(string id, string password,
            [Service] UserManager<User> userManager,
            [Service] IHttpContextAccessor accessor,
            [Service] ApplicationDbContext context,
            [Service] IAuthorizationService authorizationService,
            string existingPassword = "")
        {
            User user = await context.Users.FirstOrDefaultAsync(u => u.Id == id);
            // Evaluates the SystemAdmin policy against the caller, with the Mutations type as the
            // resource.
            AuthorizationResult isSystemAdmin = await authorizationService.AuthorizeAsync(accessor.GetUser(), typeof(Mutations), "SystemAdmin");

            IdentityResult changed;

            // A system admin needs no old password: a reset token is generated and spent at once
            // to set the new one.
            if (isSystemAdmin.Succeeded)
            {
                var resetCode = await userManager.GeneratePasswordResetTokenAsync(user);
                changed = await userManager.ResetPasswordAsync(user, resetCode, password);
            }
            else
            {
                // Otherwise the current password must match existingPassword, which defaults to an
                // empty string.
                changed = await userManager.ChangePasswordAsync(user, existingPassword, password);
            }

            // Failures come back as a NotOk result rather than an exception, and the Identity
            // errors are not passed on.
            return changed.Succeeded ? Result.Ok() : Result.NotOk();
        }

        [HotChocolate.Authorization.Authorize(Policy = "SystemAdmin")]
        public async Task<Result> UserDelete(string userId,
            [Service] SOLMERENUsersService solmerenUsersService,
            [Service] UserManager<User> userManager)
        {
            var user = await userManager.FindByIdAsync(userId);
            // The deletion is done by solmerenUsersService, keyed by the account's user name
            // rather than its id.
            await solmerenUsersService.DeleteABCuser(user.UserName);
            return Result.Ok();
        }

        [HotChocolate.Authorization.Authorize(Policy = "SystemAdmin")]
        public async Task<Result> UserLockoutReset(string userId, [Service] UserManager<User> userManager)
        {
            var user = await userManager.FindByIdAsync(userId);
            // Clearing LockoutEnd ends the lockout, and resetting the failed count afterwards
            // stops the next bad attempt from counting toward a new lockout.
            user.LockoutEnd = null;
            await userManager.UpdateAsync(user);
            await userManager.ResetAccessFailedCountAsync(user);

            return Result.Ok();
        }

        [HotChocolate.Authorization.Authorize(Policy = "SystemAdmin")]
        public async Task<UserSystemAdmin> UserSetSystemAdmin(string userId, bool systemAdmin, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Uses a fresh context from the factory rather than one injected per request.
            var context = factory.CreateDbContext();
            // Only the first claim of type SystemAdmin for the user is considered.
            IdentityUserClaim<string> claim = await context.UserClaims.FirstOrDefaultAsync(c => c.UserId == userId && c.ClaimType == "SystemAdmin");

            // There are four cases: no claim and true adds "true"; a claim and true rewrites it to
            // "true"; a claim and false removes it; no claim and false leaves SaveChangesAsync
            // with nothing to write.
            if (claim == null && systemAdmin)
            {
                claim = new IdentityUserClaim<string>
                {
                    UserId = userId,
                    ClaimType = "SystemAdmin",
                    ClaimValue = systemAdmin.ToString().ToLower()
                };
                context.UserClaims.Add(claim);
            }
            else if (claim != null && systemAdmin)
            {
                claim.ClaimValue = systemAdmin.ToString().ToLower();
            }
            else if (claim != null && !systemAdmin)
            {
                context.UserClaims.Remove(claim);
            }

            await context.SaveChangesAsync();

            // Echoes the requested flag instead of re-reading the stored claim.
            return new UserSystemAdmin() { Id = userId, SystemAdmin = systemAdmin };
        }
    }
}
