/*
 * Keeps a company's report permissions in two forms in step: rows in ReportAuthorizationRules, and
 * a user's credential strings (ScreenAccess plus nine ReportScreen fields).
 * UpdateReportAuthorizationAsync turns a list of enabled or disabled report policies into
 * category-wide, single-report or AllowAll rules. It rebuilds the credential strings from the
 * reports' CramId values and diffs the new rules against the stored ones.
 * GetReportAuthorizationsAsync goes the other way, expanding the stored rules of every company
 * into one report policy per report. Each call takes fresh contexts from the two factories: the
 * application one for users and companies, the company one for rules, reports and credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Companies;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using CalvaTra.PayrollForm.Services;
using CalvaTra.Server.Core.Data;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Extensions;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Services
{
	public class ReportAuthorizationService
    {
        /// <summary>
        /// Opens a company's own database by company id; factory opens the shared application
        /// database.
        /// </summary>
        private readonly CompanyDbFactory dbFactory;
        private readonly IDbContextFactory<ApplicationDbContext> factory;
        private readonly ILogger<ReportAuthorizationService> logger;

        public ReportAuthorizationService(CompanyDbFactory dbFactory, IDbContextFactory<ApplicationDbContext> factory, ILogger<ReportAuthorizationService> logger)
        {
            this.dbFactory = dbFactory;
            this.factory = factory;
            this.logger = logger;
        }

        /// <summary>
        /// Policies are matched to reports by PolicyId with any "-custom" suffix cut off, and only
        /// Enabled ones grant anything. A sysAdmin with a userId gets no rules and blank credential
        /// strings. Otherwise rules are rebuilt for the userId and groupId pair, and the credential
        /// strings change only when a userId is given.
        /// </summary>
        public async Task UpdateReportAuthorizationAsync(List<CompanyAuthorizationPolicy> policies, string companyId, bool sysAdmin, string userId = null, string groupId = null)
        {
            var context = dbFactory.CreateDbContextFromCompanyId(companyId);
            var applicationContext = factory.CreateDbContext();
            // user stays null when userId is null or unknown, and then no credential is read.
            var user = await applicationContext.Users.FirstOrDefaultAsync(u => u.Id == userId);
            // Credentials are keyed by the upper-cased user name, so names differing only in case
            // share one row.
            var userCredentials = user == null ? null : await context.UserCredential.FirstOrDefaultAsync(c => c.Id == user.UserName.ToUpper());

            if (sysAdmin && !string.IsNullOrEmpty(userId))
            {
                // Removes every rule stored for this user whatever its UserGroupId, leaving the
                // administrator with no per-report rules.
                context.ReportAuthorizationRules.RemoveRange(context.ReportAuthorizationRules.Where(r => r.UserId == userId));

                if (userCredentials == null)
                {
                    await context.UserCredential.AddAsync(new UserCredential() { Id = user.UserName.ToUpper() });
                }
                else
                {
                    userCredentials.ScreenAccess = "";
                    userCredentials.ReportScreen1 = "";
                    userCredentials.ReportScreen2 = "";
                    userCredentials.ReportScreen3 = "";
                    userCredentials.ReportScreen4 = "";
                    userCredentials.ReportScreen5 = "";
                    userCredentials.ReportScreen6 = "";
                    userCredentials.ReportScreen7 = "";
                    userCredentials.ReportScreen8 = "";
                    userCredentials.ReportScreen9 = "";
                }

                // The method ends after this save; none of the rule building below runs for a
                // sysAdmin.
                await context.SaveChangesAsync();
            }
            else
            {
                // Categories are read untracked with their reports, so nothing done to them here
                // is written back.
                var groups = await context.ReportCategories.AsNoTracking().Include(c => c.ReportLinks).ThenInclude(l => l.Report).ToListAsync();
                var reportAuthorizationRules = new List<ReportAuthorizationRule>();

                foreach(var group in groups)
                {
                    // A policy belongs to this category when its id, cut at "-custom", is one of
                    // the category's report ids; e.g. "R12-custom" matches report "R12".
                    var reportsInGroup = policies.Where(p => group.ReportLinks.Any(l => l.ReportId == p.PolicyId.Split("-custom").First())).Where(p => p.Enabled).ToList();
                    // Counts matching policies against links: 4 enabled policies in a 4-report
                    // category give one category rule, while 3 of 4 give three single-report
                    // rules. An empty category gets no rule.
                    if(reportsInGroup.Count == group.ReportLinks.Count && reportsInGroup.Count > 0)
                    {
                        reportAuthorizationRules.Add(new ReportAuthorizationRule()
                        {
                            ReportIsCustom = group.IsCustom,
                            CategoryId = group.Id,
                            UserId= userId,
                            UserGroupId = groupId,
                        });
                    }
                    else
                    {
                        foreach(var report in reportsInGroup)
                        {
                            reportAuthorizationRules.Add(new ReportAuthorizationRule()
                            {
                                ReportIsCustom = report.PolicyId.EndsWith("-custom"),
                                ReportId = report.PolicyId.Split("-custom").First(),
                                UserId = userId,
                                UserGroupId = groupId,
                            });
                        }
                    }
                }

                // access and the nine screens hold the rebuilt credential strings; they start
                // empty and are not stored when no userId is given.
                string access = "";
                List<String> screens = new List<String>();
                screens.Add("");
                screens.Add("");
                screens.Add("");
                screens.Add("");
                screens.Add("");
                screens.Add("");
                screens.Add("");
                screens.Add("");
                screens.Add("");
                // A group's grants of part of a category look their reports up here too.
                var allReports = context.Reports.Select(r => new Tuple<string, string, bool>(r.Id, r.CramId, r.IsCustom)).ToList();
                if (!string.IsNullOrEmpty(userId))
                {
                    if(userCredentials == null)
                    {
                        userCredentials = new UserCredential() { Id = user.UserName.ToUpper() };
                        await context.UserCredential.AddAsync(userCredentials);
                    }
                    // Digits are dropped from the stored ScreenAccess before prefixes are appended
                    // below; a null value becomes empty.
                    access = new string(userCredentials.ScreenAccess?.Where(c => !char.IsNumber(c)).ToArray() ?? new char[] { });
                    screens[0] = userCredentials.ReportScreen1;
                    screens[1] = userCredentials.ReportScreen2;
                    screens[2] = userCredentials.ReportScreen3;
                    screens[3] = userCredentials.ReportScreen4;
                    screens[4] = userCredentials.ReportScreen5;
                    screens[5] = userCredentials.ReportScreen6;
                    screens[6] = userCredentials.ReportScreen7;
                    screens[7] = userCredentials.ReportScreen8;
                    screens[8] = userCredentials.ReportScreen9;

                    // Strips from each screen every code owned by a known report, so those reports
                    // come back below only if still granted. Codes that no report claims are kept.
                    // For screen index 2, code "07" is compared as "3-7" against the CramId with
                    // letters removed, so CramId "R3-7" removes it.
                    for(int i = 0; i < screens.Count; i++)
                    {
                        screens[i] = String.Join("", screens[i].Split(2).Where(s => !allReports.Any(r => String.Join("", (r.Item2 ?? "").Where(l => !Char.IsLetter(l))) == (i + 1).ToString() + "-" + s.TrimStart('0'))));
                    }
                }

                // Groups the categories' reports by the part of CramId before the first "-" and
                // keeps that part's digits as Category. Reports holds ids in policy form, with
                // "-custom" added for custom reports. Reports without a CramId, and prefixes with
                // no digits, are dropped.
                var reports = groups.SelectMany(g => g.ReportLinks).Select(g => g.Report).Where(g => !string.IsNullOrEmpty(g.CramId)).GroupBy(g => g.CramId.Split("-").FirstOrDefault()).Select(g => new
                {
                    Category = new string(g.Key.Where(k => Char.IsNumber(k)).ToArray()),
                    Reports = g.Where(r => !string.IsNullOrEmpty(r.CramId)).Select(r => r.Id + (r.IsCustom ? "-custom" : "")).Distinct().ToList()
                }).Where(g => !string.IsNullOrEmpty(g.Category)).ToList();

                foreach (var group in reports)
                {
                    var reportsInGroup = policies.Where(p => group.Reports.Any(r => r == p.PolicyId)).Where(p => p.Enabled).ToList();
                    // The first enabled policy's report is found by id and custom flag, and its
                    // CramId part before "-" is the prefix added to access. With no enabled policy
                    // this is null and access stays as it is.
                    var matchedReport = allReports.FirstOrDefault(r => r.Item1 == reportsInGroup.FirstOrDefault()?.PolicyId?.Split("-custom").First() && r.Item3 == reportsInGroup.FirstOrDefault()?.PolicyId?.Contains("-custom"))?.Item2?.Split("-").FirstOrDefault();
                    string category = matchedReport;
                    if (!string.IsNullOrEmpty(category) && !access.Contains(category))
                    {
                        access += category;
                    }

                    // Single report codes are written only when fewer reports are enabled than the
                    // group holds; a fully granted group is covered by its access prefix alone.
                    if(group.Reports.CleanupAndCount() > reportsInGroup.Select(gr => gr.PolicyId).CleanupAndCount())
                    {
                        foreach(var report in reportsInGroup)
                        {
                            // CramId "R3-7" splits into "R3" and "7", giving code "07" from the
                            // last part and screen index 2 from the digits of the first part.
                            var splitted = allReports.FirstOrDefault(r => r.Item1 == report.PolicyId.Split("-custom").First() && r.Item3 == report.PolicyId.Contains("-custom")).Item2.Split("-");
                            var s = String.Join("", splitted.Last().Where(c => Char.IsDigit(c))).PadLeft(2, '0');
                            var screen = Int32.Parse(String.Join("", splitted.First().Where(c => Char.IsDigit(c)))) - 1;
                            // Keeps a code from being appended twice to the same screen.
                            if (!screens[screen].Split(2).Contains(s))
                            {
                                screens[screen] += s;
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(userId))
                {
                    for (int i = 0; i < screens.Count; i++)
                    {
                        // Codes are sorted, so the stored string does not depend on the order of
                        // the grants.
                        screens[i] = String.Join("", screens[i].Split(2).OrderBy(p => p));
                    }
                    userCredentials.ScreenAccess = access;
                    userCredentials.ReportScreen1 = screens[0];
                    userCredentials.ReportScreen2 = screens[1];
                    userCredentials.ReportScreen3 = screens[2];
                    userCredentials.ReportScreen4 = screens[3];
                    userCredentials.ReportScreen5 = screens[4];
                    userCredentials.ReportScreen6 = screens[5];
                    userCredentials.ReportScreen7 = screens[6];
                    userCredentials.ReportScreen8 = screens[7];
                    userCredentials.ReportScreen9 = screens[8];
                }

                // When the number of distinct CategoryId values among the built rules (null from
                // single-report rules is not counted) equals the number of categories, all rules
                // are replaced by one AllowAll rule.
                if (groups.Count == reportAuthorizationRules.Where(r => r.CategoryId != null).GroupBy(r => r.CategoryId).Count() && groups.Count > 0)
                {
                    reportAuthorizationRules = new List<ReportAuthorizationRule>()
                    {
                        new ReportAuthorizationRule()
                        {
                            AllowAll = true,
                            UserId= userId,
                            UserGroupId = groupId,
                        }
                    };
                }

                // Only rows for exactly this userId and groupId pair are compared; they are read
                // untracked.
                var existingReportAuths = await context.ReportAuthorizationRules.Where(r => r.UserId == userId).AsNoTracking().Where(r => r.UserGroupId == groupId).ToListAsync();
                // Rules are matched on ReportId, ReportIsCustom, CategoryId and AllowAll.
                foreach (var toRemove in existingReportAuths.Where(a => !reportAuthorizationRules.Any(r => r.ReportId == a.ReportId && r.ReportIsCustom == a.ReportIsCustom && r.CategoryId == a.CategoryId && r.AllowAll == a.AllowAll)))
                {
                    // Each stale row is reloaded by Id into the tracked context so that it can be
                    // removed.
                    var old = await context.ReportAuthorizationRules.FirstOrDefaultAsync(r => r.Id == toRemove.Id);
                    context.Remove(old);
                }

                foreach (var toAdd in reportAuthorizationRules.Where(a => !existingReportAuths.Any(r => r.ReportId == a.ReportId && r.ReportIsCustom == a.ReportIsCustom && r.CategoryId == a.CategoryId && r.AllowAll == a.AllowAll)))
                {
                    // New rows get both timestamps and a fresh Guid string as Id.
                    toAdd.Added = DateTime.Now;
                    toAdd.Updated = DateTime.Now;
                    toAdd.Id = Guid.NewGuid().ToString();
                    await context.AddAsync(toAdd);
                }
                // One save commits the rule changes and the credential edits above together.
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Returns report policies for a user, including groups whose Members contain that user, or
        /// for one group, across every company. When both ids are empty it returns an empty list
        /// without touching a database.
        /// </summary>
        public async Task<List<CompanyAuthorizationPolicy>> GetReportAuthorizationsAsync(string userId = null, string groupId = null)
        {
            var policies = new List<CompanyAuthorizationPolicy>();
            if (string.IsNullOrEmpty(userId) && string.IsNullOrEmpty(groupId))
            {
                return policies;
            }
            var applicationContext = factory.CreateDbContext();
            var companies = await applicationContext.Companies.Select(c => c.Id).ToListAsync();
            foreach(var company in companies)
            {
                // A company that fails is logged and skipped, so the result can be partial.
                try
                {
                    var context = dbFactory.CreateDbContextFromCompanyId(company);
                    List<string> groups;
                    if (string.IsNullOrEmpty(groupId))
                    {
                        groups = (await context.UserGroups.ToListAsync()).Where(g => g.Members != null && g.Members.Contains(userId)).Select(g => g.Id).ToList();
                    }
                    else
                    {
                        groups = new List<string>() { groupId };
                    }

                    // && binds before ||, so a row matches by UserId only when userId is set, or
                    // by any of the groups.
                    var reportAuths = await context.ReportAuthorizationRules.Where(r => !string.IsNullOrEmpty(userId) && r.UserId == userId || groups.Contains(r.UserGroupId)).Include(r => r.Report).ThenInclude(r => r.CategoryLinks).ThenInclude(l => l.Category).Include(r => r.Category).ThenInclude(c => c.ReportLinks).ThenInclude(c => c.Report).ToListAsync();

                    // A single-report rule yields one policy per category the report is linked to,
                    // each carrying that category's ParentPolicyId; a report in no category yields
                    // none. Rules with neither ReportId nor CategoryId, such as the AllowAll rows
                    // written above, add no policies.
                    policies.AddRange(reportAuths.Where(r => !string.IsNullOrEmpty(r.ReportId)).SelectMany(r => r.Report.CategoryLinks.Select(l => new CompanyAuthorizationPolicy()
                    {
                        PolicyId = r.ReportId.CustomizeReportId(r.Report.IsCustom),
                        UserId = userId,
                        CompanyId = company,
                        Enabled = true,
                        ParentId = l.Category.ParentPolicyId,
                        Type = PolicyType.Report,
                    })).ToList());
                    // Reports already produced by single-report rules are skipped. The check
                    // compares the suffixed report id against PolicyId within the same company.
                    policies.AddRange(reportAuths.Where(r => !string.IsNullOrEmpty(r.CategoryId)).SelectMany(r => r.Category.ReportLinks.Where(l => !policies.Any(a => a.CompanyId == company && a.PolicyId == l.ReportId.CustomizeReportId(l.Report.IsCustom))).Select(l => new CompanyAuthorizationPolicy()
                    {
                        PolicyId = l.ReportId.CustomizeReportId(l.Report.IsCustom),
                        UserId = userId,
                        CompanyId = company,
                        Enabled = true,
                        ParentId = l.CategoryId,
                        Type = PolicyType.Report,
                    })).ToList());
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Error while retrieving user policies.");
                }
            }
            return policies;
        }
    }
}
