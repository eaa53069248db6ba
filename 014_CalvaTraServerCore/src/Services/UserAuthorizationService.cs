/*
 * Reads and saves a user's per-company authorization policies. UserPoliciesAsync pairs every
 * policy of the flattened policy tree with every company in the application database. It keeps the
 * pairs that the cached user policies enable and appends the user's report authorizations.
 * UpdateCompanyPoliciesAsync first stores the SystemAdmin claim in the application database. Then,
 * in each company database, it writes the enabled policy ids, adds or removes the user's
 * credential row and updates report authorizations. Afterwards it invalidates the user's cache
 * entry so that later reads are rebuilt.
 */
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Authorization.Attributes;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Data.Repositories.Reports;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Services
{
    public class UserAuthorizationService
    {
        private readonly UserAuthorizationPoliciesCache policiesCache;

        private readonly IDbContextFactory<ApplicationDbContext> factory;
        public IDbContextFactory<ApplicationDbContext> Factory { get => factory; }

        private readonly CompanyDbFactory dbFactory;
        private readonly UserAuthorizationPoliciesCache authorizationCache;
        private readonly ReportAuthorizationRepository reportAuthorizationRepository;
        private readonly ReportAuthorizationService reportAuthorizationService;
        private readonly ILogger<UserAuthorizationService> logger;
        private readonly PoliciesService policiesService;

        public UserAuthorizationService(
            UserAuthorizationPoliciesCache policiesCache,
            IDbContextFactory<ApplicationDbContext> factory,
            CompanyDbFactory dbFactory,
            UserAuthorizationPoliciesCache authorizationCache,
            ReportAuthorizationRepository reportAuthorizationRepository,
            ReportAuthorizationService reportAuthorizationService,
            ILogger<UserAuthorizationService> logger,
            PoliciesService policiesService
            )
        {
            this.policiesCache = policiesCache;
            this.factory = factory;
            this.dbFactory = dbFactory;
            this.authorizationCache = authorizationCache;
            this.reportAuthorizationRepository = reportAuthorizationRepository;
            this.reportAuthorizationService = reportAuthorizationService;
            this.logger = logger;
            this.policiesService = policiesService;
        }

        /// <summary>
        /// Get user policies
        /// </summary>
        public async Task<List<CompanyAuthorizationPolicy>> UserPoliciesAsync(string userId)
        {
            var userPolicies = policiesCache.GetUserPolices(userId);
            var companies = await Factory.CreateDbContext().Companies.Select(c => c.Id).ToListAsync();

            // Each flattened policy is crossed with each company and is Enabled only when the
            // cache holds an entry with that company and policy id. GroupIds come from the first
            // such entry. With 2 companies and 3 policies, 6 candidates are built and only the
            // enabled ones are kept.
            var policies = Helpers.GetAuthorizationPolicies().SelectMany(p => policiesService.FlattenTree(p))
                .SelectMany(p => companies.Select(c => new CompanyAuthorizationPolicy { CompanyId = c, PolicyId = p.Id, ParentId = p.ParentId, Enabled = userPolicies.Any(up => up.CompanyId == c && up.PolicyId == p.Id), UserId = userId, GroupIds = userPolicies.FirstOrDefault(up => up.CompanyId == c && up.PolicyId == p.Id)?.GroupIds, Type = PolicyType.Policy }))
                .Where(p => p.Enabled)
                .ToList();

            // Report authorizations are appended after the policy entries, so the result mixes
            // Policy and Report types.
            policies.AddRange(await reportAuthorizationService.GetReportAuthorizationsAsync(userId));

            return policies;
        }

        public async Task<List<CompanyAuthorizationPolicy>> UpdateCompanyPoliciesAsync(string userId, bool isSysAdmin, List<CompanyAuthorizationPolicy> policies)
        {
            var appContext = Factory.CreateDbContext();
            var companies = await appContext.Companies.Select(c => c.Id).ToListAsync();

            var user = await appContext.Users.FirstOrDefaultAsync(u => u.Id == userId);
            var dbClaims = await appContext.UserClaims.FirstOrDefaultAsync(c => c.UserId == userId && c.ClaimType == "SystemAdmin");

            // There are four cases. No claim with sysadmin adds one with value "true". An existing
            // claim with sysadmin is set to "true". An existing claim without sysadmin is removed.
            // No claim without sysadmin changes nothing.
            if (dbClaims == null && isSysAdmin)
            {
                dbClaims = new Microsoft.AspNetCore.Identity.IdentityUserClaim<string> { UserId = userId, ClaimType = "SystemAdmin", ClaimValue = isSysAdmin.ToString().ToLower() };
                appContext.UserClaims.Add(dbClaims);
            }
            else if (dbClaims != null && isSysAdmin)
            {
                dbClaims.ClaimValue = isSysAdmin.ToString().ToLower();
            }
            else if (dbClaims != null && !isSysAdmin)
            {
                appContext.UserClaims.Remove(dbClaims);
            }

            // The claim change is saved before the company loop, so it stands even when company
            // updates fail.
            await appContext.SaveChangesAsync();

            foreach (var company in companies)
            {
                try
                {
                    using var context = dbFactory.CreateDbContextFromCompanyId(company);

                    // Only enabled Policy-type entries for this company are stored here; report
                    // entries are handled below.
                    var appPolicies = policies.Where(p => p.Enabled).Where(p => p.CompanyId == company).Where(p => p.Type == PolicyType.Policy).ToList();

                    var dbAuth = await context.UserAuthorizations.FirstOrDefaultAsync(u => u.UserId == userId);
                    if (dbAuth == null)
                    {
                        var dbAuthItem = new DataModels.Users.UserAuthorization
                        {
                            Id = Guid.NewGuid().ToString(),
                            Added = DateTime.Now,
                            UserId = userId,
                            Policies = appPolicies.Where(p => p.Enabled).Select(p => p.PolicyId).ToArray(),
                        };
                        dbAuth = dbAuthItem;
                        await context.AddAsync(dbAuth);
                    }
                    else
                    {
                        // The stored array is replaced as a whole, so an empty selection clears
                        // all policies for this company.
                        dbAuth.Policies = appPolicies.Select(a => a.PolicyId).ToArray();
                    }

                    var dbUser = await context.UserCredential.AsNoTracking().FirstOrDefaultAsync(u => u.Id == user.NormalizedUserName);
                    var value = policies.Any(p => p.PolicyId == "CompanyAdmin" && p.Enabled && p.CompanyId == company);
                    // CompanyAdmin alone qualifies for a credential row; otherwise
                    // CompanyAssociate is needed.
                    var include = value || policies.Any(p => p.PolicyId == "CompanyAssociate" && p.Enabled && p.CompanyId == company);

                    if (include && dbUser == null)
                    {
                        // Company admins and system admins get an empty ScreenAccess; everyone
                        // else gets "*".
                        await context.UserCredential.AddAsync(new DataModels.Users.UserCredential { Id = user.NormalizedUserName, ScreenAccess = value || isSysAdmin ? "" : "*" });
                        await context.SaveChangesAsync();
                    }
                    else if (!include && dbUser != null)
                    {
                        context.UserCredential.Remove(dbUser);
                        await context.SaveChangesAsync();
                        // That save also writes the pending UserAuthorizations change. The
                        // continue then skips the report update and the final save for this
                        // company.
                        continue;
                    }

                    var reportPolicies = policies.Where(p => p.Enabled).Where(p => p.CompanyId == company).Where(p => p.Type == PolicyType.Report).ToList();

                    await reportAuthorizationService.UpdateReportAuthorizationAsync(reportPolicies, company, isSysAdmin, userId);

                    await context.SaveChangesAsync();
                }
                catch (Exception ct)
                {
                    // An exception for one company is logged, and the loop goes on with the
                    // remaining companies.
                    logger.LogError(ct, "Error while updating user policies.");
                }
            }

            // The cache is invalidated after all companies, so the next UserPoliciesAsync reads
            // the updated state.
            authorizationCache.InvalidateCache(userId);

            // The input list is returned as given, whether or not every company update succeeded.
            return policies;
        }
    }
}
