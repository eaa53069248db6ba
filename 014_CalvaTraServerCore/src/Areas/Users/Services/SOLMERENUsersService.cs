/*
 * Links accounts from per-company legacy credential tables to ASP.NET Core Identity users. It
 * moves their passwords across, grants company associate claims and migrates report authorization
 * rules. UpsertPasswordFromLegacyUser blanks the legacy password, resets or creates the Identity
 * user and makes sure it has a claim for the company. ImportAllUsersAsync runs that for every
 * credential row of one company and then aligns associate claims with each row's allowed company
 * numbers. MigrateUserReportPermissions rewrites username-keyed rules to Identity ids and
 * reconciles them with rules from LegacyReportAuthorizationService. DeleteABCuser removes the
 * Identity user and its rows in every company database, and the legacy server number recorded on a
 * user guards updates and deletes.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.Repositories.Reports;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Users.Services
{
    public static class SOLMERENUserHelpers
    {
        /// <summary>
        /// Legacy names are "PASS" in any case or an integer from 0 to 99. For example "07" parses
        /// to 7 and counts, while "100" and "-1" do not.
        /// </summary>
        public static bool IsLegacyUser(string username)
        {
            return username.ToUpper() == "PASS" || (int.TryParse(username, out int usernameNumber) && usernameNumber >= 0 && usernameNumber <= 99);
        }
    }

    public class SOLMERENUsersService
    {
        private readonly CompanyDbFactory factory;
        private readonly CompaniesService companies;
        private readonly UserManager<User> userManager;
        private readonly ReportAuthorizationRepository authorizationRepository;
        private readonly LegacyReportAuthorizationService reportAuthorizationService;
        private readonly IDbContextFactory<ApplicationDbContext> dbFactory;
        /// <summary>
        /// Invalidated after authorization writes so that later policy lookups do not serve the
        /// pre-write state.
        /// </summary>
        private readonly UserAuthorizationPoliciesCache policyCache;

        public SOLMERENUsersService(CompaniesService companies, CompanyDbFactory factory,
            UserManager<User> userManager,
            ReportAuthorizationRepository authorizationRepository,
            LegacyReportAuthorizationService reportAuthorizationService,
            IDbContextFactory<ApplicationDbContext> dbFactory,
            UserAuthorizationPoliciesCache policyCache)
        {
            this.factory = factory;
            this.companies = companies;
            this.userManager = userManager;
            this.authorizationRepository = authorizationRepository;
            this.reportAuthorizationService = reportAuthorizationService;
            this.dbFactory = dbFactory;
            this.policyCache = policyCache;
        }

        /// <summary>
        /// requestingServer is compared with the user's OwnedByLegacyServer before an existing
        /// password is reset. The user is read again before it is returned, so both the create path
        /// and the update path return the stored record.
        /// </summary>
        public async Task<User> UpsertPasswordFromLegacyUser(string username, int requestingServer, string companyId, bool guaranteePasswordStrength = false)
        {
            var webUser = await userManager.FindByNameAsync(username);
            var companyDb = factory.CreateDbContextFromCompanyId(companyId, false);
            // The plaintext password is copied and then blanked and saved before any Identity
            // call, so it is gone from the company database even if the reset or create below
            // fails.
            UserCredential legacyUser = await companyDb.UserCredential.FindAsync(username);
            var password = legacyUser.Password;
            legacyUser.Password = string.Empty;
            await companyDb.SaveChangesAsync();

            var notifyPasswordIgnored = false;
            // Legacy usernames always get a random GUID-based password, so no legacy password can
            // sign them in. A non-blank legacy password only triggers the exception at the end,
            // after the user and claim have already been written.
            if (SOLMERENUserHelpers.IsLegacyUser(username))
            {
                if (!string.IsNullOrWhiteSpace(password))
                {
                    notifyPasswordIgnored = true;
                }

                password = "SOLMERENLegacyUser@" + Guid.NewGuid().ToString();
            }
            else if (guaranteePasswordStrength)
            {
                // Appending a GUID and "@SOLMEREN" adds length, a digit-bearing mix and a symbol so the
                // result can pass Identity's password rules; the caller never receives the final
                // value.
                password = password + Guid.NewGuid().ToString() + "@SOLMEREN";
            }

            //if web user exists, then we're dealing with a role change for this user
            if (webUser != null && !string.IsNullOrWhiteSpace(password))
            {

                // Reached only when the password is non-blank. An existing non-legacy user with a
                // blank password and no strength flag skips both the ownership check and the
                // reset, and only the claim step runs.
                if (requestingServer != webUser.OwnedByLegacyServer)
                {
                    throw new OwnedByAnotherServerException($"The username {webUser.UserName} is owned by a different legacy server. Password was not updated.");
                }

                // A reset token lets the password be replaced without knowing the current one.
                var token = await userManager.GeneratePasswordResetTokenAsync(webUser);
                var result = await userManager.ResetPasswordAsync(webUser, token, password);
                if (!result.Succeeded)
                {
                    throw new AggregateException($"Failed to update web username {webUser.UserName}!", GetErrors(result.Errors));
                }
            }

            //if new user then insert into web user
            if (webUser == null)
            {
                var user = new User
                {
                    UserName = username,
                    OwnedByLegacyServer = requestingServer
                };

                // Identity's validators check the password here. A failure becomes an
                // AggregateException with one inner exception per IdentityError, which
                // ImportAllUsersAsync catches so it can retry with guaranteePasswordStrength set.
                var result = await userManager.CreateAsync(user, password);
                if (!result.Succeeded)
                {
                    throw new AggregateException($"Failed to add new web username {user.UserName}!", GetErrors(result.Errors));
                }
            }

            webUser = await userManager.FindByNameAsync(username);
            IList<System.Security.Claims.Claim> allClaims = await userManager.GetClaimsAsync(webUser);

            // && binds tighter than ||, so a SystemAdmin claim with any value counts. An Associate
            // or CompanyAdmin claim counts only when its value equals companyId.
            var associateInCompany = allClaims.Where((c) => c.Value == companyId && (c.Type == CompanyClaim.Associate || c.Type == CompanyClaim.CompanyAdmin) || c.Type == CompanyClaim.SystemAdmin).FirstOrDefault() != null;

            if (!associateInCompany)
            {
                await userManager.AddClaimAsync(webUser, new System.Security.Claims.Claim(CompanyClaim.Associate, companyId));
            }

            // Thrown after the user, password and claim are saved, so the caller sees an error
            // even though the upsert took effect.
            if (notifyPasswordIgnored)
                throw new ApplicationException($"User {username} has a password set. You may not set a password on a legacy user.");

            return webUser;
        }

        public async Task MigrateUserReportPermissions(string companyId, string userId = null)
        {
            var appDbContext = dbFactory.CreateDbContext();

            // Rules whose UserId is under 30 characters are treated as usernames. Each is matched
            // case-insensitively to a user and rewritten to that user's Id (for example "JSmith"
            // becomes the Id of user "jsmith"), or deleted when no user matches.
            var existingRules = await authorizationRepository.Get(showExcluded: true)
                .Where(a => a.UserId.Length < 30)
                .ToListAsync();

            if (existingRules.Any())
            {
                foreach (var rule in existingRules)
                {
                    var user = await appDbContext.Users.FirstOrDefaultAsync(u => u.UserName.ToLower() == rule.UserId.ToLower());
                    if (user == null)
                    {
                        await authorizationRepository.DeleteAsync(rule, true);
                    }
                    else
                    {
                        rule.UserId = user?.Id;
                    }
                }

                await authorizationRepository.SaveChangesAsync();
            }

            // Rules in the new format, built by the legacy service and limited to userId when one
            // is given.
            var cramRules = await reportAuthorizationService.CramAuthRulesInNewFormat(userId);

            //fetch rules from report model
            var existingRules2 = await authorizationRepository.Get(showExcluded: true)
                .Where(r => string.IsNullOrEmpty(userId) || r.UserId == userId)
                .Include(r => r.Report)
                .ToListAsync();

            // Only rules on reports whose CramId starts with a digit from 1 to 9 may be removed. A
            // null CramId keeps its rules, an empty CramId gives '\0' and keeps them, and so does
            // one starting with '0' or a letter.
            var cramIds = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' };

            //rules to remove - where the new rules aren't identical and the report is in cram
            var oldRules = existingRules2.Where(r => cramRules.FirstOrDefault(e => (e.UserId == r.UserId && e.UserGroupId == r.UserGroupId && e.AllowAll == r.AllowAll && e.CategoryId == r.CategoryId && e.ReportId == r.ReportId)) == null
                && r.Report?.CramId != null && cramIds.Contains(r.Report.CramId.FirstOrDefault())).ToList();

            // A rule matches only if UserId, UserGroupId, AllowAll, CategoryId and ReportId are
            // all equal. Unmatched new rules are added, and unmatched existing rules are removed
            // when they fall under the CramId rule above.
            var newRules = cramRules.Where(r => existingRules2.FirstOrDefault(e => (e.UserId == r.UserId && e.UserGroupId == r.UserGroupId && e.AllowAll == r.AllowAll && e.CategoryId == r.CategoryId && e.ReportId == r.ReportId)) == null).ToList();

            // Additions and removals go through the repository's shared context and are saved
            // together with the policy changes by the single SaveChangesAsync below.
            await authorizationRepository.context.AddRangeAsync(newRules);
            authorizationRepository.context.RemoveRange(oldRules);

            // A user id appears once per rule, so ids are made distinct and each user is checked
            // once; the added policy is not saved until the end of the call.
            foreach (var uId in cramRules.Where(r => !string.IsNullOrEmpty(r.UserId)).Select(r => r.UserId).Distinct())
            {
                var userPolicies = policyCache.GetUserPoliciesForCompany(uId, companyId);

                // Uses the cached policies for this company. A user with neither CompanyAdmin nor
                // CompanyAssociate gets CompanyAssociate, either appended to their existing
                // UserAuthorization row or in a new row.
                if (!userPolicies.Any((p) => p.PolicyId == Authorization.AssociateCompanyPolicyName.CompanyAdmin || p.PolicyId == Authorization.AssociateCompanyPolicyName.CompanyAssociate))
                {
                    var existing2 = await authorizationRepository.context.UserAuthorizations.FirstOrDefaultAsync(a => a.UserId == uId);
                    var assoc = new string[] { Authorization.AssociateCompanyPolicyName.CompanyAssociate };

                    if (existing2 == null)
                    {
                        await authorizationRepository.context.UserAuthorizations.AddAsync(new UserAuthorization
                        {
                            Id = Guid.NewGuid().ToString(),
                            Added = DateTime.Now,
                            UserId = uId,
                            Policies = assoc
                        });
                    }
                    else
                    {
                        existing2.Policies = existing2.Policies.Concat(assoc).ToArray();
                    }
                }
            }

            await authorizationRepository.context.SaveChangesAsync();
            
            // Passes the userId argument, which is null when rules for all users were migrated.
            policyCache.InvalidateCache(userId);
        }

        /// <summary>
        /// An unknown username returns quietly. A null requestingServer skips the ownership check,
        /// so any caller may delete.
        /// </summary>
        public async Task DeleteABCuser(string username, int? requestingServer = null)
        {
            var webUser = await userManager.FindByNameAsync(username);

            if (webUser == null)
            {
                return;
            }

            // Checked before ownership, so a legacy-named user is refused even by its owning
            // server.
            if (SOLMERENUserHelpers.IsLegacyUser(username))
                throw new ApplicationException($"Legacy users are often shared between companies. {username} was not deleted from the web server.");

            if (requestingServer != null && requestingServer != webUser.OwnedByLegacyServer)
            {
                throw new OwnedByAnotherServerException($"The username {username} is owned by a different legacy server and may not be deleted.");
            }

            var result = await userManager.DeleteAsync(webUser);

            if (result.Succeeded)
            {
                // After the Identity user is gone, each company database loses that user's report
                // rules (by Id) and credential rows (by username, case-insensitive). Each company
                // is saved on its own, so an exception midway leaves the earlier companies already
                // cleaned.
                var organizations = await dbFactory.CreateDbContext().Companies.ToListAsync();

                foreach (var org in organizations)
                {
                    var db = factory.CreateDbContextFromCompanyId(org.Id, false);
                    db.RemoveRange(db.ReportAuthorizationRules.Where(r => r.UserId == webUser.Id));
                    db.RemoveRange(db.UserCredential.Where(r => r.Id.ToLower() == username.ToLower()));
                    await db.SaveChangesAsync();
                }

                policyCache.InvalidateCache(webUser.Id);

                return;
            }

            // Reached only when Identity reports failure; the company databases are not touched in
            // that case.
            throw new AggregateException("Failed to delete web user!", GetErrors(result.Errors));
        }

        /// <summary>
        /// Lazily yields one exception per Identity error, formatted as "Code: Description". The
        /// AggregateException constructors enumerate it when they are built.
        /// </summary>
        private static IEnumerable<Exception> GetErrors(IEnumerable<IdentityError> errors)
        {
            foreach (var err in errors)
            {
                yield return new Exception(err.Code + ": " + err.Description);
            }
        }

        /// <summary>
        /// Returns every per-user error joined with newlines, or an empty string when none
        /// occurred.
        /// </summary>
        internal async Task<string> ImportAllUsersAsync(int requestingServer, string companyId)
        {
            var errors = new List<string>();

            var companyDb = factory.CreateDbContextFromCompanyId(companyId, false);

            List<UserCredential> legacyUsers = await companyDb.UserCredential.ToListAsync();

            // Rows whose Id is "|" are never imported.
            foreach (var legacyUser in legacyUsers.Where(u => u.Id != "|"))
            {
                if (!SOLMERENUserHelpers.IsLegacyUser(legacyUser.Id))
                {
                    // Non-legacy users get a password that is non-empty and at least 6 characters
                    // before the upsert; for example "solmeren" becomes "solmerenImported".
                    if (string.IsNullOrWhiteSpace(legacyUser.Password))
                    {
                        legacyUser.Password = "GeneratedOnImport-" + Guid.NewGuid().ToString();
                        await companyDb.SaveChangesAsync();
                    }
                    else if (legacyUser.Password.Length < 6)
                    {
                        // For example "abc" becomes "abcImported", which is 11 characters.
                        legacyUser.Password = legacyUser.Password + "Imported";
                        await companyDb.SaveChangesAsync();
                    }
                }

                try
                {
                    User webUser;

                    // The first call has already blanked the legacy password, so a retry with the
                    // strength flag builds a password from only a GUID plus "@SOLMEREN". For a
                    // legacy user whose first call threw over a set password, the retry finds it
                    // blank and succeeds.
                    try
                    {
                        webUser = await UpsertPasswordFromLegacyUser(legacyUser.Id, requestingServer, companyId);
                    }
                    catch(Exception)
                    {
                        webUser = await UpsertPasswordFromLegacyUser(legacyUser.Id, requestingServer, companyId, true);
                    }

                    var allClaims = await userManager.GetClaimsAsync(webUser);

                    //skip sys admins - or user will be added to web system wide as associate to every company imported
                    if (allClaims.FirstOrDefault((c) => c.Type == CompanyClaim.SystemAdmin) != null)
                    {
                        continue;
                    }

                    // Claims are synced against every company on the same legacy server, not only
                    // the one whose credential table is being imported.
                    List<Data.Models.Companies.Company> organizationsForRequestingDb = await companies.Get(true).Where((c) => c.LegacyServerNumber == requestingServer).ToListAsync();

                    foreach (var company in organizationsForRequestingDb)
                    {
                        var companyAccess = allClaims.Where((c) => c.Value == company.Id && (c.Type == CompanyClaim.CompanyAdmin || c.Type == CompanyClaim.Associate)).FirstOrDefault();

                        // A blank list allows every company. "3 12" allows companies numbered 3
                        // and 12. A non-numeric token makes Convert.ToInt32 throw, the outer catch
                        // records it, and the remaining companies for that user are skipped.
                        var isAllowed = string.IsNullOrWhiteSpace(legacyUser.AllowedCompanyNumbers) || legacyUser.AllowedCompanyNumbers.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select((n) => Convert.ToInt32(n)).ToList().Contains(company.Number);

                        //add as associate
                        if (companyAccess == null && isAllowed)
                        {
                            // Added only when the user has no Associate or CompanyAdmin claim for
                            // this company.
                            var result = await userManager.AddClaimAsync(webUser, new System.Security.Claims.Claim(CompanyClaim.Associate, company.Id));

                            if (!result.Succeeded)
                            {
                                errors.Add($"Failed to add {webUser.UserName} as an associate to {company.Name}.");
                            }
                        }

                        //remove as associate
                        if (companyAccess != null && !isAllowed)
                        {
                            // Removes whichever claim matched, which can be a CompanyAdmin claim
                            // rather than an Associate one.
                            var result = await userManager.RemoveClaimAsync(webUser, companyAccess);

                            if (!result.Succeeded)
                            {
                                errors.Add($"Failed to remove {webUser.UserName} from associate status in {company.Name}.");
                            }
                        }
                    }

                    webUser = null;
                }
                catch (Exception ex)
                {
                    // Any failure for one user, including ownership mismatches from the retry, is
                    // recorded, and the loop moves on to the next row.
                    errors.Add(ex.Message);
                }

            }

            return string.Join("\n", errors);
        }
    }

    /// <summary>
    /// Raised when the legacy server number on a request differs from the server that owns the
    /// user, so callers can tell it apart from other ApplicationExceptions.
    /// </summary>
    public class OwnedByAnotherServerException : ApplicationException
    {
        public OwnedByAnotherServerException(string message) : base(message)
        {
        }

        public OwnedByAnotherServerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
