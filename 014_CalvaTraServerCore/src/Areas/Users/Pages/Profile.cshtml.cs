/*
 * Backs the system-admin page that shows and edits one user, found by the id in the route. GET
 * fills Profile from the user through LoadAsync. The main POST validates the bound Profile, checks
 * the chosen licence key against the currently valid keys, copies the editable fields onto the
 * user and saves through UserManager, redisplaying the page with errors on any failure. A second
 * POST handler mails an e-mail confirmation link. The read-only figures (confirmed flag, failed
 * logins, lockout end) are never taken from the form but reloaded from the user by LoadStatsAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Identity.Services;
using CalvaTra.Server.Core.Data.Models.Licensing;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services.Licensing;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.WebUtilities;

namespace CalvaTra.Server.Core.Areas.Users.Pages
{
    /// <summary>
    /// A user's profile: name, e-mail (with its verification), phone, lockout and licence key.
    /// </summary>
    [Authorize(Policy = "SystemAdmin")]
    public class ProfileModel : PageModel
    {
        private readonly UserManager<User> userManager;
        private readonly LicenseKeyService licenseKeyService;
        private readonly IAccountEmailSender emailSender;

        public ProfileModel(UserManager<User> userManager, LicenseKeyService licenseKeyService, IAccountEmailSender emailSender)
        {
            this.userManager = userManager;
            this.licenseKeyService = licenseKeyService;
            this.emailSender = emailSender;
        }

        /// <summary>
        /// Only Username, Email, PhoneNumber, LockoutEnabled and LicenseKeyId are copied back to
        /// the user on save. Id, EmailConfirmed, AccessFailedCount and LockoutEnd are refilled from
        /// the user for display.
        /// </summary>
        public class UserProfile
        {
            public string Id { get; set; }
            [Required]
            public string Username { get; set; }
            [EmailAddress]
            public string Email { get; set; }
            public bool EmailConfirmed { get; set; }
            [Phone]
            [DisplayName("Phone Number")]
            public string PhoneNumber { get; set; }
            [DisplayName("Lockout Enabled")]
            public bool LockoutEnabled { get; set; }
            [DisplayName("Failed Logins")]
            public int AccessFailedCount { get; set; }
            [DisplayName("Lockout End")]
            public DateTimeOffset? LockoutEnd { get; set; }
            public string LicenseKeyId { get; set; }
        }

        [BindProperty]
        public UserProfile Profile { get; set; } = new UserProfile();

        /// <summary>
        /// The valid licence keys offered on the page. An empty list is treated as not yet loaded
        /// by LoadStatsAsync.
        /// </summary>
        public List<LicenseKey> LicenseKeys { get; set; } = new List<LicenseKey>();

        public async Task<IActionResult> OnGetAsync(string id)
        {
            var user = await userManager.FindByIdAsync(id);
            if (user == null)
                return NotFound();

            await LoadAsync(user);
            return Page();
        }

        public async Task<IActionResult> OnPostAsync(string id)
        {
            var user = await userManager.FindByIdAsync(id);
            if (user == null)
                return NotFound();

            // Loaded before validation because the chosen key is checked against it, and the page
            // needs the list again if it is redisplayed.
            LicenseKeys = await licenseKeyService.GetValidLicenseKeysAsync();
            // Only a key that is still valid can be given.
            if (!string.IsNullOrEmpty(Profile.LicenseKeyId) && !LicenseKeys.Any(k => k.Id == Profile.LicenseKeyId))
                ModelState.AddModelError("Profile.LicenseKeyId", "The licence key is not valid.");

            // On invalid input the posted values stay in Profile and only the read-only figures
            // are reloaded, so the admin sees what they typed.
            if (!ModelState.IsValid)
            {
                await LoadStatsAsync(user);
                return Page();
            }

            // A changed address clears its confirmation. A change of letter case alone counts as
            // no change, so the stored address and its confirmed flag both stay as they were.
            if (!string.Equals(user.Email, Profile.Email, StringComparison.OrdinalIgnoreCase))
            {
                user.Email = Profile.Email;
                user.EmailConfirmed = false;
            }
            user.UserName = Profile.Username;
            user.PhoneNumber = Profile.PhoneNumber;
            user.LockoutEnabled = Profile.LockoutEnabled;
            // An empty choice in the form is stored as null, meaning no licence key.
            user.LicenseKeyId = string.IsNullOrEmpty(Profile.LicenseKeyId) ? null : Profile.LicenseKeyId;

            // Can fail, for instance on a username already in use. Each error is then shown as a
            // page-level message with the posted values kept.
            var result = await userManager.UpdateAsync(user);
            if (!result.Succeeded)
            {
                foreach (var error in result.Errors)
                    ModelState.AddModelError(string.Empty, error.Description);
                await LoadStatsAsync(user);
                return Page();
            }

            // Redirecting after a successful post means a reload of the page does not post again.
            return RedirectToPage(new { id });
        }

        public async Task<IActionResult> OnPostSendVerificationEmailAsync(string id)
        {
            var user = await userManager.FindByIdAsync(id);
            if (user == null)
                return NotFound();
            // With no address there is nothing to send to, so the page is shown again with the
            // error placed on the e-mail field.
            if (string.IsNullOrWhiteSpace(user.Email))
            {
                ModelState.AddModelError("Profile.Email", "The user has no e-mail address.");
                await LoadAsync(user);
                return Page();
            }

            // The token is Base64Url-encoded from its UTF-8 bytes so it can travel in a query
            // string. The confirmation page must decode it the same way before checking it.
            var code = await userManager.GenerateEmailConfirmationTokenAsync(user);
            code = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(code));
            // Passing Request.Scheme makes the link absolute, as an e-mailed link needs; it
            // carries the user id and the encoded token.
            var callbackUrl = Url.Page("/Account/ConfirmEmail", null, new { area = "Identity", userId = user.Id, code }, Request.Scheme);

            // ChangedByAdmin is true when the signed-in account is someone else, or when it cannot
            // be found.
            var currentUser = await userManager.GetUserAsync(User);
            await emailSender.SendAccountConfirmationAsync(new AccountTemplateData
            {
                CallbackUrl = callbackUrl,
                ChangedByAdmin = currentUser == null || currentUser.Id != user.Id,
                Email = user.Email,
                Username = user.UserName
            });

            return RedirectToPage(new { id });
        }

        /// <summary>
        /// Replaces Profile with fresh values from the user, discarding any posted input, then
        /// loads the read-only figures.
        /// </summary>
        private async Task LoadAsync(User user)
        {
            Profile = new UserProfile
            {
                Id = user.Id,
                Username = user.UserName,
                Email = user.Email,
                PhoneNumber = user.PhoneNumber,
                LockoutEnabled = user.LockoutEnabled,
                LicenseKeyId = user.LicenseKeyId
            };
            await LoadStatsAsync(user);
        }

        /// <summary>
        /// Refills only the Id and the fields the form must not set. Used both after a GET load and
        /// when a POST is redisplayed.
        /// </summary>
        private async Task LoadStatsAsync(User user)
        {
            Profile.Id = user.Id;
            Profile.EmailConfirmed = user.EmailConfirmed;
            Profile.AccessFailedCount = user.AccessFailedCount;
            Profile.LockoutEnd = user.LockoutEnd;
            // OnPostAsync has already loaded the keys, so they are fetched here only when the list
            // is still empty: on GET, in the verification e-mail handler, or when no valid key
            // exists at all.
            if (LicenseKeys.Count == 0)
                LicenseKeys = await licenseKeyService.GetValidLicenseKeysAsync();
        }
    }
}
