/*
 * Decides which reports and report categories a user may see, using per-user rules stored in the
 * company database, and converts legacy credential rows into such rules. A rule grants everything
 * (AllowAll), a whole category (CategoryId) or a single report (ReportId). IsAuthorized answers
 * for one report id. AuthorizedReportsAsync and AuthorizedReportCategoriesAsync return query
 * results, and an AllowAll rule or a passing SystemAdmin policy check opens everything.
 * CramAuthRulesInNewFormat reads credential rows, maps their names to application user ids and
 * expands their screen strings through AddCategory and GetReports. It then resolves report codes
 * to Report.Id values and returns the rules without saving them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;

namespace CalvaTra.Server.Core.Areas.Reports.Services
{
    public class LegacyReportAuthorizationService
    {
        /// <summary>
        /// Company database contexts; rules, reports, categories and credential rows are all read
        /// through contexts made from this factory.
        /// </summary>
        private readonly CompanyDbFactory dbFactory;
        private readonly IAuthorizationService authorizationService;

        /// <summary>
        /// Application identity database, used only by CramAuthRulesInNewFormat to list users and
        /// map credential names to their user ids.
        /// </summary>
        private readonly IDbContextFactory<ApplicationDbContext> dbContextFactory;
        /// <summary>
        /// Resolves a claims principal or id to a user; rules are keyed by that user's Id.
        /// </summary>
        private readonly UserManager<User> userManager;

        public LegacyReportAuthorizationService(CompanyDbFactory dbFactory,
            IAuthorizationService authorizationService,
            IDbContextFactory<ApplicationDbContext> dbContextFactory,
            UserManager<User> userManager)
        {
            this.dbFactory = dbFactory;
            this.authorizationService = authorizationService;
            this.dbContextFactory = dbContextFactory;
            this.userManager = userManager;
        }

        /// <summary>
        /// Checks in a fixed order: no rules denies, any AllowAll rule grants, a missing report
        /// denies, then a category grant, then a direct report grant. E.g. with rules {CategoryId
        /// "3"} and {ReportId "R1"}, and report R1 linked only to category "5", the intersection is
        /// empty but the last check matches, so the result is true.
        /// </summary>
        public async Task<bool> IsAuthorized(string userId, string reportId)
        {
            var context = dbFactory.CreateDbContext();
            var userAuth = await context.ReportAuthorizationRules.Where(r => r.UserId == userId).ToListAsync();

            if (!userAuth.Any())
            {
                return false;
            }

            if (userAuth.Any(a => a.AllowAll))
            {
                return true;
            }

            var report = await context.Reports.Include(r => r.CategoryLinks).FirstOrDefaultAsync(r => r.Id == reportId);

            if (report == null)
            {
                return false;
            }

            // A report with no links gets one added link that sets only ReportId, so the category
            // list below is never empty. The link is added to the loaded entity and is not saved
            // by this method.
            if (report.CategoryLinks.Count == 0)
            {
                report.CategoryLinks.Add(new ReportCategory()
                {
                    ReportId = report.Id
                });
            }

            var reportCategories = report.CategoryLinks.Select(l => l.CategoryId).Distinct().ToList();
            // Rules with a null CategoryId are report grants and are left out of the category set.
            var authCategories = userAuth.Where(a => a.CategoryId != null).Select(a => a.CategoryId).Distinct().ToList();

            // if the user is authorized for this report's category
            // OR the user has access to this specific report

            if (reportCategories.Intersect(authCategories).Any())
            {
                return true;
            }

            if (userAuth.Any(a => a.ReportId == reportId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns every report for an AllowAll rule or a caller who passes the SystemAdmin policy,
        /// and none for a user with no rules. Otherwise it returns the category-granted part joined
        /// with the report-granted part.
        /// </summary>
        public async Task<IQueryable<Report>> AuthorizedReportsAsync(ClaimsPrincipal user)
        {
            // The context stays in use after return: the returned query reads through it when the
            // caller enumerates it.
            var context = dbFactory.CreateDbContext();
            // Rules are looked up by the user id, as the other methods store and read them.
            var userId = userManager.GetUserId(user);
            var rules = await context.ReportAuthorizationRules.Where(r => r.UserId == userId).ToListAsync();
            var isAdmin = rules.Any(a => a.AllowAll);
            if (!isAdmin)
            {
                // Runs only when no rule already grants everything.
                var adminResult = await authorizationService.AuthorizeAsync(user, "SystemAdmin");
                isAdmin = adminResult.Succeeded;
            }
            
            if (isAdmin)
            {
                return context.Reports.Include(r => r.CategoryLinks).ThenInclude(r => r.Category);
            }

            if (!rules.Any())
            {
                // Where(false) gives an empty query of the same type, so callers can still compose
                // on it.
                return context.Reports.Where(r => false);
            }

            var auths = context.Reports.Include(r => r.CategoryLinks).ThenInclude(r => r.Category);
            
            var allowedReports = rules.Where(a => a.ReportId != null).Select(a => a.ReportId).Distinct().ToList();
            // No rule is AllowAll at this point, so this takes every rule's CategoryId.
            var allowedCategories = rules.Where(a => !a.AllowAll).Select(a => a.CategoryId).Distinct().ToList();

            var result = auths.Include(r => r.CategoryLinks).ThenInclude(r => r.Category);

            // A report passes if any of its links is in an allowed category, and it is then split
            // into one copy per link, each carrying that single link. E.g. a report linked to
            // categories "1" and "4", with only "1" allowed, yields two copies, one for each link.
            var reports = result
                .Where(
                    r => r.CategoryLinks.Count == 0
                        ? false
                        : r.CategoryLinks.Select(l => l.CategoryId).Distinct()
                            .Intersect(allowedCategories.AsEnumerable()).Any()
                )
                .SelectMany(
                    r => r.CategoryLinks.Select(l => new Report()
                    {
                        Id = r.Id,
                        CramId = r.CramId,
                        Added = r.Added,
                        CategoryLinks = new List<ReportCategory>()
                            {l},
                        DefaultParameters = r.DefaultParameters,
                        Definition = r.Definition,
                        IsCustom = r.IsCustom,
                        Name = r.Name,
                        Notes = r.Notes,
                        PrintChannel = r.PrintChannel,
                        PrintChannelId = r.PrintChannelId,
                        RowVersion = r.RowVersion,
                        Updated = r.Updated
                    })
                );

            // Reports granted by id are appended whole, with all their links. A report granted
            // both ways appears in both parts. The two parts are joined in memory: the database
            // cannot concatenate after the projection above.
            return reports.AsEnumerable().Concat(
                auths
                    .Where(
                        r => allowedReports.Contains(r.Id)
                    )
            ).AsQueryable();
        }

        /// <summary>
        /// Every category is returned. For a non-admin with rules, each category keeps only the
        /// links whose report is granted directly or whose category is granted, so a category can
        /// come back with an empty link list. Kept links are ordered by IsCustom, then by report
        /// name.
        /// </summary>
        public async Task<IQueryable<Category>> AuthorizedReportCategoriesAsync(ClaimsPrincipal user)
        {
            var dbUser = await userManager.GetUserAsync(user);
            var context = dbFactory.CreateDbContext();
            // Rules are keyed by the identity user's Id, as in the other methods.
            var rules = await context.ReportAuthorizationRules.Where(r => r.UserId == dbUser.Id).ToListAsync();
            var isAdmin = rules.Any(a => a.AllowAll);
            if (!isAdmin)
            {
                var adminResult = await authorizationService.AuthorizeAsync(user, "SystemAdmin");
                isAdmin = adminResult.Succeeded;
            }
            
            if (isAdmin)
            {
                return context.ReportCategories.Include(r => r.ReportLinks).ThenInclude(r => r.Report);
            }

            if (!rules.Any())
            {
                return context.ReportCategories.Where(r => false);
            }
            
            var allowedReports = rules.Where(a => a.ReportId != null).Select(a => a.ReportId).Distinct().ToList();
            var allowedCategories = rules.Where(a => a.CategoryId != null).Select(a => a.CategoryId).Distinct().ToList();

            var result = context.ReportCategories.Include(r => r.ReportLinks).ThenInclude(r => r.Report);

            var reports = result
                .Select(
                    c => new Category()
                    {
                        Id = c.Id,
                        IsCustom = c.IsCustom,
                        Name = c.Name,
                        Notes = c.Notes,
                        ReportLinks = c.ReportLinks
                            .Where(r => allowedReports.Contains(r.ReportId) || allowedCategories.Contains(r.CategoryId))
                            .OrderBy(r => r.IsCustom)
                            .ThenBy(r => r.Report.Name)
                            .ToList(),
                        RowVersion = c.RowVersion,
                        Added = c.Added,
                        Updated = c.Updated
                    }
                );

            return reports;
        }

        /// <summary>
        /// Builds rules from credential rows without saving them. A null userId converts every row;
        /// otherwise it converts only the row whose Id equals that user's name, ignoring case.
        /// </summary>
        public async Task<List<ReportAuthorizationRule>> CramAuthRulesInNewFormat(string userId = null)
        {
            var user = await userManager.FindByIdAsync(userId);
            var context = dbFactory.CreateDbContext();
            List<ReportAuthorizationRule> rules = new List<ReportAuthorizationRule>();
            var cramRules = await context.UserCredential
                .Where(c => userId == null || user.UserName.ToLower() == c.Id.ToLower())
                .ToListAsync();

            var appRulesContext = dbContextFactory.CreateDbContext();
            var appUsers = await appRulesContext.Users.ToListAsync();

            // Each credential's Id is replaced by the matching application user's Id (names
            // compared ignoring case), or by null if none matches. That value becomes UserId on
            // the row's rules. The tracked rows are changed in memory only.
            cramRules.ForEach(r =>
                r.Id = appUsers.FirstOrDefault(u => u.UserName.ToLower() == r.Id.ToLower())?.Id
            );

            foreach (var rule in cramRules)
            {
                List<ReportAuthorizationRule> userAuthRules = new List<ReportAuthorizationRule>();

                // No digits in ScreenAccess, or no ScreenAccess at all, means all reports. A '0'
                // counts as a digit but maps to no screen, so "0" gives neither AllowAll nor any
                // other rule.
                if ((rule.ScreenAccess?.Where(a => char.IsDigit(a)).ToList() ?? new List<char>()).Count == 0)
                {
                    userAuthRules.Add(
                        new ReportAuthorizationRule()
                        {
                            AllowAll = true
                        }
                    );
                }

                // Each digit 1 to 9 that is present grants that category: an empty ReportScreenN
                // grants the whole category, otherwise only the listed reports. E.g. ScreenAccess
                // "A13", an empty ReportScreen1 and ReportScreen3 "0102" give category "1", plus
                // reports "01" and "02" in category "3".
                var authRules = rule.ScreenAccess?.Where(a => char.IsDigit(a)).ToList() ?? new List<char>();

                if (authRules.Contains('1'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen1))
                    {
                        userAuthRules.Add(AddCategory("1"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("1", rule.ReportScreen1));
                    }
                }

                if (authRules.Contains('2'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen2))
                    {
                        userAuthRules.Add(AddCategory("2"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("2", rule.ReportScreen2));
                    }
                }

                if (authRules.Contains('3'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen3))
                    {
                        userAuthRules.Add(AddCategory("3"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("3", rule.ReportScreen3));
                    }
                }

                if (authRules.Contains('4'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen4))
                    {
                        userAuthRules.Add(AddCategory("4"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("4", rule.ReportScreen4));
                    }
                }

                if (authRules.Contains('5'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen5))
                    {
                        userAuthRules.Add(AddCategory("5"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("5", rule.ReportScreen5));
                    }
                }

                if (authRules.Contains('6'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen6))
                    {
                        userAuthRules.Add(AddCategory("6"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("6", rule.ReportScreen6));
                    }
                }

                if (authRules.Contains('7'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen7))
                    {
                        userAuthRules.Add(AddCategory("7"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("7", rule.ReportScreen7));
                    }
                }

                if (authRules.Contains('8'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen8))
                    {
                        userAuthRules.Add(AddCategory("8"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("8", rule.ReportScreen8));
                    }
                }

                if (authRules.Contains('9'))
                {
                    if (string.IsNullOrEmpty(rule.ReportScreen9))
                    {
                        userAuthRules.Add(AddCategory("9"));
                    }
                    else
                    {
                        userAuthRules.AddRange(GetReports("9", rule.ReportScreen9));
                    }
                }

                foreach (var auth in userAuthRules)
                {
                    auth.UserId = rule.Id;
                }

                rules.AddRange(userAuthRules);
            }

            var finalRules = new List<ReportAuthorizationRule>();

            // Category and AllowAll rules pass through with a new id and Added time. Each report
            // rule is replaced by rules that name resolved Report.Id values.
            foreach (var rule in rules)
            {
                rule.Id = Guid.NewGuid().ToString();
                rule.Added = DateTime.Now;

                if (!string.IsNullOrEmpty(rule.ReportId))
                {
                    // Builds the code form: category "3" and report "02" give "3-2", and a report
                    // code of all zeros leaves "3-".
                    var reportCramId =
                        $"{rule.CategoryId}-{rule.ReportId.TrimStart('0')}";

                    // Contains only narrows the search in the database. The exact test below
                    // strips letters from CramId and compares whole strings, so "3-2A" matches
                    // "3-2" while "13-2" does not.
                    var reports = await context.Reports
                        .Where(r => r.CramId.Contains(reportCramId))
                        .ToListAsync();

                    var matchingReports = reports.Where(r =>
                        string.Join("",
                            r.CramId
                                .Where(c => !char.IsLetter(c))
                        ) == reportCramId
                    ).ToList();

                    // One rule is made per matching report, with the category cleared. If nothing
                    // matches, the report rule yields no rule at all.
                    foreach (var report in matchingReports)
                    {
                        finalRules.Add(new ReportAuthorizationRule()
                            {
                                Id = Guid.NewGuid().ToString(),
                                Added = DateTime.Now,
                                ReportId = report?.Id,
                                CategoryId = null,
                                UserId = rule.UserId,
                                ReportIsCustom = report?.IsCustom,
                                UserGroupId = rule.UserGroupId,
                                Updated = DateTime.Now
                            }
                        );
                    }

                    continue;
                }

                finalRules.Add(rule);
            }

            // Drops rules that grant nothing: no category, no report and not AllowAll.
            finalRules.RemoveAll(r => r.CategoryId == null && r.ReportId == null && !r.AllowAll);

            return finalRules;
        }

        /// <summary>
        /// Whole-category grant; UserId is filled in later by the caller.
        /// </summary>
        public ReportAuthorizationRule AddCategory(string cat)
        {
            return new ReportAuthorizationRule()
            {
                CategoryId = cat
            };
        }

        /// <summary>
        /// Splits a report list on commas first, then on spaces, and otherwise reads packed
        /// two-character codes; each id becomes a rule in categoryId. Split pieces are not trimmed,
        /// and only the packed form removes repeats: "01,01" gives two rules, "0101" gives one.
        /// Callers pass a non-empty string, since Trim is called on it.
        /// </summary>
        public List<ReportAuthorizationRule> GetReports(string categoryId, string rawString)
        {
            var reportIds = new List<string>();
            rawString = rawString.Trim();
            if (rawString.Contains(","))
            {
                reportIds = rawString.Split(",").ToList();
            }
            else if (rawString.Contains(" "))
            {
                reportIds = rawString.Split(" ").ToList();
            }
            else
            {
                var result = new List<string>();

                while (rawString.Length > 1)
                {
                    // Report ids are packed as fixed two-character codes, e.g. "010203" gives
                    // "01", "02", "03". The pairs are taken in order and a repeated code is yielded
                    // once; a single trailing character ends the loop and is dropped.
                    var id = rawString.Substring(0, 2);
                    if (!result.Contains(id))
                    {
                        result.Add(id);
                    }
                    rawString = rawString.Substring(2);
                }

                reportIds = result;
            }

            return reportIds.Select(c => new ReportAuthorizationRule() {ReportId = c, CategoryId = categoryId})
                .ToList();
        }
    }
}
