/*
 * Checks the server's authorization policies and record requirements against real user and company
 * data. A PolicyApp fixture creates two companies once for the whole class. Each test creates a
 * fresh user, writes grants, groups, rules or legacy credentials into a company database and
 * clears the policy cache. It then asks IAuthorizationService for a verdict inside a fresh scope,
 * under an HttpContext that carries the company id in a CompanyId header. The verdict depends on
 * that header and on the cache being cleared after every database change.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Data.Models.AuthedRequests;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Requirements;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    public class PolicyApp : CoreApp
    {
        /// <summary>
        /// The Task itself is kept, so every later await reuses the first creation instead of
        /// adding another company.
        /// </summary>
        private Task<string> companyA, companyB;
        public Task<string> CompanyA => companyA ??= AddCompanyAsync(1);
        public Task<string> CompanyB => companyB ??= AddCompanyAsync(2);
    }

    public class PolicyTests : IClassFixture<PolicyApp>
    {
        private readonly PolicyApp app;

        /// <summary>
        /// xUnit builds one PolicyApp for this class and passes the same instance to every test.
        /// </summary>
        public PolicyTests(PolicyApp app) => this.app = app;

        /// <summary>
        /// Creates a uniquely named Identity user, stores the given claims and builds the principal
        /// through the app's claims factory, so the principal holds the stored claims.
        /// </summary>
        private async Task<(User, ClaimsPrincipal)> UserAsync(params Claim[] claims)
        {
            using var scope = app.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
            // An eight-character random suffix keeps users from different tests apart in the
            // shared fixture's store.
            var user = new User { UserName = "user" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            Assert.True((await users.CreateAsync(user)).Succeeded);
            foreach (var claim in claims)
                await users.AddClaimAsync(user, claim);
            var principal = await scope.ServiceProvider.GetRequiredService<IUserClaimsPrincipalFactory<User>>().CreateAsync(user);
            return (user, principal);
        }

        /// <summary>
        /// Applies a change to one company's database and saves it before clearing the policies
        /// cache; if the cache were not cleared, it could still return policies worked out before
        /// the change.
        /// </summary>
        private async Task InCompanyAsync(string companyId, Func<CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext, Task> change)
        {
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId);
            await change(db);
            await db.SaveChangesAsync();
            app.Services.GetRequiredService<UserAuthorizationPoliciesCache>().InvalidateCache();
        }

        /// <summary>
        /// Evaluates a named policy; the optional resource reaches the handlers, as ReportAuth does
        /// for the Reports policy.
        /// </summary>
        private Task<bool> AuthorizeAsync(ClaimsPrincipal user, string policy, string companyId, object resource = null)
        {
            return RunAsync(companyId, auth => auth.AuthorizeAsync(user, resource, policy));
        }

        /// <summary>
        /// Evaluates one requirement directly, with no named policy around it.
        /// </summary>
        private Task<bool> AuthorizeAsync(ClaimsPrincipal user, IAuthorizationRequirement requirement, string companyId)
        {
            return RunAsync(companyId, auth => auth.AuthorizeAsync(user, null, new[] { requirement }));
        }

        /// <summary>
        /// Each evaluation gets a new scope and a new HttpContext, which is set on the app-wide
        /// accessor so the handlers can read the request's company.
        /// </summary>
        private async Task<bool> RunAsync(string companyId, Func<IAuthorizationService, Task<AuthorizationResult>> authorize)
        {
            using var scope = app.Services.CreateScope();
            var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
            // A null company id leaves the header out, which stands for a request made outside any
            // company.
            if (companyId != null)
                context.Request.Headers["CompanyId"] = companyId;
            app.Services.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
            return (await authorize(scope.ServiceProvider.GetRequiredService<IAuthorizationService>())).Succeeded;
        }

        /// <summary>
        /// Only the lowercase value "true" counts for this policy; "True" is refused.
        /// </summary>
        [Fact]
        public async Task SystemAdminPolicyNeedsTheClaimExactlyTrue()
        {
            var (_, admin) = await UserAsync(new Claim("SystemAdmin", "true"));
            var (_, almost) = await UserAsync(new Claim("SystemAdmin", "True"));

            Assert.True(await AuthorizeAsync(admin, "SystemAdmin", null));
            Assert.False(await AuthorizeAsync(almost, "SystemAdmin", null));
        }

        /// <summary>
        /// A system admin passes with "TRUE" and no company at all, while a user with no grants
        /// fails even inside a company.
        /// </summary>
        [Fact]
        public async Task AccessPolicyGrantsSystemAdminsWhateverTheCaseAndTheCompany()
        {
            var (_, admin) = await UserAsync(new Claim("SystemAdmin", "TRUE"));
            var (_, nobody) = await UserAsync();

            Assert.True(await AuthorizeAsync(admin, "CustomersRead", null));
            Assert.False(await AuthorizeAsync(nobody, "CustomersRead", await app.CompanyA));
        }

        /// <summary>
        /// A direct grant covers only that policy name and only in the company that holds it; a
        /// request with no company header also fails.
        /// </summary>
        [Fact]
        public async Task AccessPolicyGrantsAPolicyHeldInTheRequestsCompanyOnly()
        {
            var companyA = await app.CompanyA;
            var companyB = await app.CompanyB;
            var (user, principal) = await UserAsync();
            await InCompanyAsync(companyA, db => db.AddAsync(new UserAuthorization { Id = Guid.NewGuid().ToString(), UserId = user.Id, Policies = new[] { "CustomersRead" }, Added = DateTime.Now }).AsTask());

            Assert.True(await AuthorizeAsync(principal, "CustomersRead", companyA));
            Assert.False(await AuthorizeAsync(principal, "InvoicesRead", companyA));
            Assert.False(await AuthorizeAsync(principal, "CustomersRead", companyB));
            Assert.False(await AuthorizeAsync(principal, "CustomersRead", null));
        }

        /// <summary>
        /// CompanyAdmin held through group membership passes any policy name in that company,
        /// including one never granted by name.
        /// </summary>
        [Fact]
        public async Task AccessPolicyGrantsEveryPolicyToACompanyAdminThroughAGroup()
        {
            var companyA = await app.CompanyA;
            var (user, principal) = await UserAsync();
            await InCompanyAsync(companyA, db => db.AddAsync(new UserGroup { Id = Guid.NewGuid().ToString(), Name = "Admins", Members = new[] { user.Id }, Policies = new[] { "CompanyAdmin" }, Added = DateTime.Now }).AsTask());

            Assert.True(await AuthorizeAsync(principal, "Sales.Dispatcher.Delete", companyA));
            Assert.True(await AuthorizeAsync(principal, "CompanyAdmin", companyA));
        }

        /// <summary>
        /// A stored user passes only in the company that grants CompanyAssociate. The bearer
        /// principal is not in the user store and passes only for the company named in its
        /// Associate claim.
        /// </summary>
        [Fact]
        public async Task AdminOrAssociateGrantsAssociatesOfTheRequestsCompany()
        {
            var companyA = await app.CompanyA;
            var companyB = await app.CompanyB;
            var (user, principal) = await UserAsync();
            await InCompanyAsync(companyA, db => db.AddAsync(new UserAuthorization { Id = Guid.NewGuid().ToString(), UserId = user.Id, Policies = new[] { "CompanyAssociate" }, Added = DateTime.Now }).AsTask());
            var token = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("Associate", companyB) }, "Bearer"));

            Assert.True(await AuthorizeAsync(principal, "AdminOrAssociate", companyA));
            Assert.False(await AuthorizeAsync(principal, "AdminOrAssociate", companyB));
            Assert.True(await AuthorizeAsync(token, "AdminOrAssociate", companyB));
            Assert.False(await AuthorizeAsync(token, "AdminOrAssociate", companyA));
        }

        /// <summary>
        /// Four users: a company admin, a holder of an AllowAll rule, a user with no rules and a
        /// user with only a category rule.
        /// </summary>
        [Fact]
        public async Task ReportsGrantsCompanyAdminsAndUsersWithAReportRule()
        {
            var companyA = await app.CompanyA;
            var (admin, adminPrincipal) = await UserAsync();
            var (reader, readerPrincipal) = await UserAsync();
            var (other, otherPrincipal) = await UserAsync();
            var (ruled, ruledPrincipal) = await UserAsync();
            await InCompanyAsync(companyA, async db =>
            {
                await db.AddAsync(new UserAuthorization { Id = Guid.NewGuid().ToString(), UserId = admin.Id, Policies = new[] { "CompanyAdmin" }, Added = DateTime.Now });
                await db.AddAsync(new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), UserId = reader.Id, AllowAll = true, Added = DateTime.Now });
                var category = new Category { Id = Guid.NewGuid().ToString(), Name = "Ruled", Added = DateTime.Now };
                await db.AddAsync(category);
                await db.AddAsync(new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), UserId = ruled.Id, CategoryId = category.Id, Added = DateTime.Now });
            });

            // The ReportAuth resource names the report and its company for the Reports handler.
            Assert.True(await AuthorizeAsync(adminPrincipal, "Reports", companyA, new ReportAuth { ReportId = "R1", CompanyId = companyA }));
            Assert.True(await AuthorizeAsync(readerPrincipal, "Reports", companyA, new ReportAuth { ReportId = "R1", CompanyId = companyA }));
            Assert.False(await AuthorizeAsync(otherPrincipal, "Reports", companyA, new ReportAuth { ReportId = "R1", CompanyId = companyA }));
            // A user with rules but no AllowAll is refused a report that does not exist.
            Assert.False(await AuthorizeAsync(ruledPrincipal, "Reports", companyA, new ReportAuth { ReportId = "R1", CompanyId = companyA }));
        }

        /// <summary>
        /// A rule naming one report must make it appear both in the authorized report list and in
        /// the dashboard's reports.
        /// </summary>
        [Fact]
        public async Task AReportGrantedToTheUserIsListedAndOnTheDashboard()
        {
            var companyA = await app.CompanyA;
            var (reader, readerPrincipal) = await UserAsync();
            var reportId = "G-" + Guid.NewGuid().ToString("N");
            await InCompanyAsync(companyA, async db =>
            {
                await db.AddAsync(new Report { Id = reportId, Name = "Granted", CramId = "3-77", PrintChannel = new PrintChannel { Name = "Default Printer" }, Added = DateTime.Now });
                await db.AddAsync(new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), UserId = reader.Id, ReportId = reportId, Added = DateTime.Now });
            });
            // The dashboard reads the user and company from this context, so the principal and the
            // header are set on it and on the accessor.
            using var scope = app.Services.CreateScope();
            var http = new DefaultHttpContext { RequestServices = scope.ServiceProvider, User = readerPrincipal };
            http.Request.Headers["CompanyId"] = companyA;
            app.Services.GetRequiredService<IHttpContextAccessor>().HttpContext = http;

            var listed = (await scope.ServiceProvider.GetRequiredService<CalvaTra.Server.Core.Areas.Reports.Services.LegacyReportAuthorizationService>().AuthorizedReportsAsync(readerPrincipal)).Select(r => r.Id).ToList();
            // ActivatorUtilities builds the controller with its constructor dependencies from the
            // scope, and the ControllerContext gives it the HttpContext.
            var dashboard = ActivatorUtilities.CreateInstance<CalvaTra.Server.Core.Areas.Companies.Controllers.DashboardController>(scope.ServiceProvider);
            dashboard.ControllerContext = new Microsoft.AspNetCore.Mvc.ControllerContext { HttpContext = http };

            Assert.Contains(reportId, listed);
            Assert.Contains(await dashboard.GetReportsAsync(), b => b.Id == reportId);
        }

        /// <summary>
        /// Report codes are read two characters at a time. In the second string the repeated "01"
        /// appears only once and the trailing space gives no code.
        /// </summary>
        [Fact]
        public void PackedLegacyReportCodesAreReadPairByPair()
        {
            using var scope = app.Services.CreateScope();
            var service = scope.ServiceProvider.GetRequiredService<CalvaTra.Server.Core.Areas.Reports.Services.LegacyReportAuthorizationService>();

            Assert.Equal(new[] { "12", "01", "23" }, service.GetReports("3", "120123").Select(r => r.ReportId));
            Assert.Equal(new[] { "01", "02" }, service.GetReports("3", "010201 ").Select(r => r.ReportId));
        }

        /// <summary>
        /// The member has no grant of its own and the group holds no policies, so the report can
        /// only reach the member through the group's category rule.
        /// </summary>
        [Fact]
        public async Task AGroupsCategoryRuleGrantsTheCategorysReportsToAMemberWithoutOwnAuthorization()
        {
            var companyA = await app.CompanyA;
            var (member, _) = await UserAsync();
            var reportId = "C-" + Guid.NewGuid().ToString("N");
            var categoryId = Guid.NewGuid().ToString();
            var groupId = Guid.NewGuid().ToString();
            await InCompanyAsync(companyA, async db =>
            {
                await db.AddAsync(new Report { Id = reportId, Name = "In category", CramId = "3-78", PrintChannel = new PrintChannel { Name = "Default Printer" }, Added = DateTime.Now });
                await db.AddAsync(new Category { Id = categoryId, Name = "Sales", Added = DateTime.Now });
                await db.AddAsync(new ReportCategory { CategoryId = categoryId, ReportId = reportId });
                await db.AddAsync(new UserGroup { Id = groupId, Name = "Readers", Members = new[] { member.Id }, Policies = new string[0], Added = DateTime.Now });
                await db.AddAsync(new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), UserGroupId = groupId, CategoryId = categoryId, Added = DateTime.Now });
            });

            // The cache is queried directly, with no HttpContext, for the member's policies in
            // company A.
            var policies = app.Services.GetRequiredService<UserAuthorizationPoliciesCache>().GetUserPoliciesForCompany(member.Id, companyA);

            Assert.Contains(policies, p => p.PolicyId == reportId && p.Type == PolicyType.Report);
        }

        /// <summary>
        /// Creates an Identity user and saves a legacy credential whose Id is the upper-cased user
        /// name, with screen rights set by the callback before saving.
        /// </summary>
        private async Task<ClaimsPrincipal> LegacyUserAsync(string companyId, Action<UserCredential> rights)
        {
            var (user, principal) = await UserAsync();
            var credential = new UserCredential { Id = user.UserName.ToUpper() };
            rights(credential);
            await InCompanyAsync(companyId, db => db.AddAsync(credential).AsTask());
            return principal;
        }

        /// <summary>
        /// ScreenSave "AB" allows adding and updating on screens A and B only; the system admin
        /// passes for screen C without any credential.
        /// </summary>
        [Fact]
        public async Task AddAndUpdateRecordNeedTheScreenInScreenSave()
        {
            var companyA = await app.CompanyA;
            var clerk = await LegacyUserAsync(companyA, c => c.ScreenSave = "AB");
            var (_, admin) = await UserAsync(new Claim("SystemAdmin", "true"));

            Assert.True(await AuthorizeAsync(clerk, new AddRecordReq('A'), companyA));
            Assert.False(await AuthorizeAsync(clerk, new AddRecordReq('C'), companyA));
            Assert.True(await AuthorizeAsync(clerk, new UpdateRecordReq('B'), companyA));
            Assert.False(await AuthorizeAsync(clerk, new UpdateRecordReq('C'), companyA));
            Assert.True(await AuthorizeAsync(admin, new AddRecordReq('C'), companyA));
        }

        /// <summary>
        /// Deleting is allowed when the screen appears in either ScreenDelete or
        /// ExtendedScreenDelete.
        /// </summary>
        [Fact]
        public async Task DeleteRecordNeedsTheScreenInScreenDeleteOrExtended()
        {
            var companyA = await app.CompanyA;
            var clerk = await LegacyUserAsync(companyA, c => { c.ScreenDelete = "A"; c.ExtendedScreenDelete = "Z"; });

            Assert.True(await AuthorizeAsync(clerk, new DeleteRecordReq('A'), companyA));
            Assert.True(await AuthorizeAsync(clerk, new DeleteRecordReq('Z'), companyA));
            Assert.False(await AuthorizeAsync(clerk, new DeleteRecordReq('C'), companyA));
        }

        /// <summary>
        /// Reading needs the screen in ScreenAccess. Access level "R" passes a level read, while
        /// "N" fails it.
        /// </summary>
        [Fact]
        public async Task ReadRecordLevelsAllowYesAndReadOnly()
        {
            var companyA = await app.CompanyA;
            var clerk = await LegacyUserAsync(companyA, c => { c.ScreenAccess = "A"; c.AccessLevel1 = "R"; c.AccessLevel2 = "N"; });

            Assert.True(await AuthorizeAsync(clerk, new ReadRecordReq('A'), companyA));
            Assert.False(await AuthorizeAsync(clerk, new ReadRecordReq('C'), companyA));
            Assert.True(await AuthorizeAsync(clerk, new ReadRecordL1Req('A'), companyA));
            Assert.False(await AuthorizeAsync(clerk, new ReadRecordL2Req('A'), companyA));
        }

        /// <summary>
        /// Level updates pass only with "Y", and still need the screen in ScreenSave: screen C
        /// fails at level 2 even though that level is "Y".
        /// </summary>
        [Fact]
        public async Task UpdateRecordLevelsAllowOnlyYes()
        {
            var companyA = await app.CompanyA;
            var clerk = await LegacyUserAsync(companyA, c => { c.ScreenSave = "A"; c.AccessLevel1 = "R"; c.AccessLevel2 = "Y"; });

            Assert.False(await AuthorizeAsync(clerk, new UpdateRecordL1Req('A'), companyA));
            Assert.True(await AuthorizeAsync(clerk, new UpdateRecordL2Req('A'), companyA));
            Assert.False(await AuthorizeAsync(clerk, new UpdateRecordL2Req('C'), companyA));
        }
    }
}
