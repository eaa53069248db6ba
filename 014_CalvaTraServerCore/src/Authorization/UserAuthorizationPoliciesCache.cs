/*
 * Builds and caches, per user id, a flat list of authorization entries gathered from every company
 * database. The list holds direct policy strings, group policies and report permissions. A cache
 * miss calls LoadPolicies, which blocks the caller while it scans the companies in parallel and
 * merges what each yields. The query helpers filter that cached list by company or by policy id.
 * InvalidateCache drops one user or all users, so their next read reloads.
 */
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Authorization.Caches.Dictionaries;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Authorization
{
    public class UserAuthorizationPoliciesCache
    {
        private readonly IHost host;
        /// <summary>
        /// Keyed by user id; each list mixes entries for all companies the user appears in, so
        /// per-company queries must filter by CompanyId.
        /// </summary>
        private readonly LazyConcurrentDictionary<string, List<CompanyAuthorizationPolicy>> policies
            = new LazyConcurrentDictionary<string, List<CompanyAuthorizationPolicy>>();

        /// <summary>
        /// The host is kept rather than individual services so each load can open its own scope and
        /// resolve database services there.
        /// </summary>
        public UserAuthorizationPoliciesCache(IHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Warms the cache for every user id in the application database, then flattens the
        /// per-user lists, so the result has no grouping or stable order.
        /// </summary>
        public IEnumerable<CompanyAuthorizationPolicy> GetAllPolices()
        {
            var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            // A ConcurrentBag is used because the parallel loop adds from several threads at once.
            var policies = new ConcurrentBag<List<CompanyAuthorizationPolicy>>();
            var userIds = context.Users.Select(u => u.Id).ToList();

            Parallel.ForEach(userIds, (id) =>
            {
                policies.Add(GetUserPolices(id));
            });

            return policies.SelectMany(p => p).AsEnumerable();
        }

        public List<CompanyAuthorizationPolicy> GetUserPolices(string userId)
        {            
            // Blocks on the async loader via Result, so a miss stalls the calling thread until
            // every company has been scanned.
            return policies.GetOrAdd(userId, (id) => LoadPolicies(id).Result);
        }

        public List<CompanyAuthorizationPolicy> GetUserPoliciesForCompany(string userId, string companyId)
        {
            // CompanyId is compared with ordinary string equality, so ids differing only in case
            // do not match.
            return policies.GetOrAdd(userId, (id) => LoadPolicies(id).Result).Where(c => c.CompanyId == companyId).ToList();
        }

        public bool UserHasPolicy(string userId, string companyId, string policy)
        {
            var policies = GetUserPoliciesForCompany(userId, companyId);
            // True when any entry for that company has the policy id, whether it came directly or
            // through a group; report entries count too, since their PolicyId is a report id.
            return policies.Where(p => p.PolicyId == policy).FirstOrDefault() != null;
        }

        public List<string> GetCompaniesForAdmin(string userId)
        {
            // A company can appear twice when the admin policy is held both directly and through a
            // group.
            return GetUserPolices(userId).Where(p => p.PolicyId == "CompanyAdmin").Select(c => c.CompanyId).ToList();
        }

        public List<string> GetCompaniesForUser(string userId)
        {
            return GetUserPolices(userId).Where(p => p.PolicyId == "CompanyAdmin" || p.PolicyId == "CompanyAssociate").Select(c => c.CompanyId).ToList();
        }

        public bool InvalidateCache(string userId = null)
        {
            // With no user id the whole cache is emptied; otherwise only that user's entry is
            // removed, and the next read reloads it.
            if (userId == null) return policies.Clear();
            return policies.TryRemove(userId);
        }

        private async Task<List<CompanyAuthorizationPolicy>> LoadPolicies(string userId)
        {
            var scope = host.Services.CreateScope();
            var logger = scope.ServiceProvider.GetRequiredService<ILogger<UserAuthorizationPoliciesCache>>();
            var factory = scope.ServiceProvider.GetRequiredService<CompanyDbFactory>();
            var policies = new ConcurrentBag<CompanyAuthorizationPolicy>();
            // The boolean passed to Get and to CreateDbContextFromCompanyId is forwarded as is;
            // every company id the query returns is scanned.
            var ids = await scope.ServiceProvider.GetRequiredService<CompaniesService>()
                .Get(true).Select(c => c.Id).ToListAsync();

            Parallel.ForEach(ids, (id) =>
            {
                try
                {
                    // Each parallel iteration opens its own context, since one DbContext cannot
                    // serve several threads.
                    var context = factory.CreateDbContextFromCompanyId(id, false);
                    // Only the first authorization row for the user is read; its policy strings
                    // become entries without GroupIds.
                    var ua = context.UserAuthorizations.FirstOrDefault(u => u.UserId == userId);
                    var policyStrings = ua?.Policies;
                    // Groups are loaded whole and filtered in memory by Members; each matching
                    // group's policies are tagged with that single group id.
                    var groups = context.UserGroups.ToList().Where(u => u.Members is not null && u.Members.Contains(userId)).ToList();

                    if (policyStrings != null)
                    {
                        foreach (var policy in policyStrings)
                        {
                            policies.Add(new CompanyAuthorizationPolicy()
                            {
                                CompanyId = id,
                                PolicyId = policy,
                                UserId = userId,
                                Enabled = true,
                                Type = PolicyType.Policy
                            });
                        }
                    }

                    if (groups is not null)
                    {
                        foreach (var group in groups)
                        {
                            foreach (var policy in group.Policies)
                            {
                                policies.Add(new CompanyAuthorizationPolicy()
                                {
                                    CompanyId = id,
                                    PolicyId = policy,
                                    GroupIds = new[] { group.Id },
                                    UserId = userId,
                                    Enabled = true,
                                    Type = PolicyType.Policy
                                });
                            }
                        }
                    }

                    var groupIds = context.UserGroups.ToList().Where(g => g.Members is not null && g.Members.Contains(userId)).Select(g => g.Id).ToList();

                    // Direct report rules yield one entry per category link of the report, with
                    // ParentId taken from the category's ParentPolicyId; a report linked to two
                    // categories gives two entries, and one with no links gives none. Category
                    // rules instead use the linking category's id as ParentId.
                    var reportPolicies = context.ReportAuthorizationRules
                        .Where(r => r.UserId == userId || groupIds.Contains(r.UserGroupId))
                        .Include(r => r.Report).ThenInclude(r => r.CategoryLinks).ThenInclude(l => l.Category)
                        .Include(r => r.Category).ThenInclude(c => c.ReportLinks).ThenInclude(c => c.Report).ToList().Where(r => !string.IsNullOrEmpty(r.ReportId) && (r.Report is not null))
                        .SelectMany(r => r.Report.CategoryLinks.Select(l => new CompanyAuthorizationPolicy()
                        {
                            PolicyId = r.ReportId.CustomizeReportId(r.Report.IsCustom),
                            UserId = userId,
                            CompanyId = id,
                            Enabled = true,
                            ParentId = l.Category.ParentPolicyId,
                            Type = PolicyType.Report
                        })).ToList();

                    // Category rules expand to every report linked to the category, skipping
                    // reports already held as direct policy strings.
                    reportPolicies.AddRange(context.ReportAuthorizationRules
                        .Where(r => r.UserId == userId || groupIds.Contains(r.UserGroupId))
                        .Include(r => r.Report).ThenInclude(r => r.CategoryLinks).ThenInclude(l => l.Category)
                        .Include(r => r.Category).ThenInclude(c => c.ReportLinks).ThenInclude(c => c.Report).ToList().Where(r => !string.IsNullOrEmpty(r.CategoryId) && (r.Category is not null))
                        .SelectMany(r => r.Category.ReportLinks.Where(l => policyStrings is null || !policyStrings.Any(a => a == l.ReportId)).Select(l => new CompanyAuthorizationPolicy()
                        {
                            PolicyId = l.ReportId.CustomizeReportId(l.Report.IsCustom),
                            UserId = userId,
                            CompanyId = id,
                            Enabled = true,
                            ParentId = l.CategoryId,
                            Type = PolicyType.Report
                        })).ToList());

                    // Report entries are merged into the shared bag only after both rule queries
                    // succeed, so an exception drops the whole report set for this company.
                    if (groups is not null)
                    {
                        foreach (var policy in reportPolicies)
                        {
                            policies.Add(policy);
                        }
                    }

                }
                catch (Exception exc)
                {
                    // A failure in one company is logged and that company adds nothing more, while
                    // the other companies still contribute to the list.
                    if (logger != null) logger.LogError(exc, "An error occured while reading user authorization policies for User: {userId} in Company: {id}", userId, id);
                }
            });

            // Entry order depends on thread timing, so callers should not rely on it.
            return policies.ToList();
        }
    }
}
