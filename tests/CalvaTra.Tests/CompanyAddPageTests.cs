using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Xunit;

namespace CalvaTra.Tests
{
    /// <summary>The add-company page /companies/add (core J28).</summary>
    public class CompanyAddPageTests : IClassFixture<CompaniesApp>
    {
        private readonly CompaniesApp app;

        public CompanyAddPageTests(CompaniesApp app) => this.app = app;

        [Fact]
        public async Task PostedFormAddsTheCompanyWithItsDatabase()
        {
            await app.AddUserAsync("adder@example.com", new Claim("SystemAdmin", "true"));
            var client = app.CreateCookieClient();
            await CoreApp.SignInAsync(client, "adder@example.com");
            var server = new NpgsqlConnectionStringBuilder(CoreApp.ServerConnection);

            var response = await client.PostAsync("/companies/add", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Company.PgConnection.Database"] = app.DatabaseName + "_page", ["Company.PgConnection.Server"] = server.Host,
                ["Company.PgConnection.Port"] = server.Port.ToString(), ["Company.PgConnection.UserId"] = server.Username,
                ["Company.PgConnection.Password"] = server.Password, ["Company.LegacyServerNumber"] = "0", ["Company.Number"] = "41",
                ["Company.Name"] = "Page Company", ["__RequestVerificationToken"] = await CoreApp.AntiforgeryTokenAsync(client, "/companies/add")
            }));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            var companyId = await CoreApp.WaitForAsync(async () =>
            {
                using var db = app.Services.GetRequiredService<IDbContextFactory<ApplicationDbContext>>().CreateDbContext();
                return await db.Companies.Where(c => c.Number == 41).Select(c => c.Id).FirstOrDefaultAsync();
            }, id => id != null);
            Assert.Equal("Page Company", await CoreApp.WaitForAsync(() => app.SystemSetupNameAsync(companyId), name => name == "Page Company"));
        }
    }
}
