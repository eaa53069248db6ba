/*
 * Tests that the users search API, called with a CompanyId header, lists only users authorized for
 * that company. AddAssociateAsync creates an Identity user, then writes a CompanyAssociate
 * authorization for it into that company's own database through CompanyDbFactory. The test seeds
 * two companies with one associate each and clears the policies cache. It then checks the paging
 * metadata, the single listed user and a search filter.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Tests
{
    public class UsersTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public UsersTests(CoreApp app) => this.app = app;

        private async Task AddAssociateAsync(string name, string companyId)
        {
            using var scope = app.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
            var user = new User { UserName = name };
            Assert.True((await users.CreateAsync(user)).Succeeded);
            // The authorization goes into the per-company context opened by company id, not the
            // Identity store where the user was created.
            using var db = scope.ServiceProvider.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId);
            await db.AddAsync(new UserAuthorization { Id = Guid.NewGuid().ToString(), UserId = user.Id, Policies = new[] { "CompanyAssociate" }, Added = DateTime.Now });
            await db.SaveChangesAsync();
        }

        [Fact]
        public async Task UsersGridListsOnlyTheCurrentCompanysUsers()
        {
            var first = await app.AddCompanyAsync(1);
            var second = await app.AddCompanyAsync(2);
            await AddAssociateAsync("first-clerk", first);
            await AddAssociateAsync("second-clerk", second);
            // Called after both authorizations are written and before any request reads them.
            app.Services.GetRequiredService<UserAuthorizationPoliciesCache>().InvalidateCache();

            // The parameters follow the DataTables server-side protocol: draw is echoed back
            // unchanged, and start and length page the rows.
            var request = new HttpRequestMessage(HttpMethod.Get, "/api/users/users/search?draw=3&start=0&length=10");
            request.Headers.Add("CompanyId", first);
            var response = await app.CreateClient().SendAsync(request);
            response.EnsureSuccessStatusCode();
            var grid = JObject.Parse(await response.Content.ReadAsStringAsync());

            Assert.Equal(3, (int)grid["draw"]);
            // recordsTotal is 1 even though two associates exist, because second-clerk belongs to
            // the other company.
            Assert.Equal(1, (int)grid["recordsTotal"]);
            Assert.Equal("first-clerk", (string)grid["records"][0]["username"]);

            // search%5Bvalue%5D is the URL-encoded search[value]. 'First' matching 'first-clerk'
            // shows the filter ignores case.
            var search = new HttpRequestMessage(HttpMethod.Get, "/api/users/users/search?draw=4&start=0&length=10&search%5Bvalue%5D=First");
            search.Headers.Add("CompanyId", first);
            var found = JObject.Parse(await (await app.CreateClient().SendAsync(search)).Content.ReadAsStringAsync());
            Assert.Equal("first-clerk", (string)Assert.Single(found["records"])["username"]);
        }
    }
}
