/*
 * Tests short links under /s/{id} against seeded ShortLink rows and the shared not-found page. A
 * live link serves its target page in place, while expired, unknown and unrouted requests get 404
 * with the same page.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Links;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    public class ShortLinkTests : IClassFixture<CoreApp>
    {
        private readonly CoreApp app;

        public ShortLinkTests(CoreApp app) => this.app = app;

        [Fact]
        public async Task ShortLinkIsRewrittenToItsPath()
        {
            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // The two links to the login page differ only in expiration: one ends tomorrow,
                // one ended yesterday.
                db.ShortLinks.Add(new ShortLink { Id = "Ab3dEf7hIj", Path = "/Identity/Account/Login", Query = "", CompanyId = "c-1", Expiration = DateTime.UtcNow.AddDays(1) });
                db.ShortLinks.Add(new ShortLink { Id = "Old0000000", Path = "/Identity/Account/Login", Query = "", CompanyId = "c-1", Expiration = DateTime.UtcNow.AddDays(-1) });
                await db.SaveChangesAsync();
            }
            var client = app.CreateClient();

            // A 200 carrying the login page, not a redirect, shows the request is rewritten to the
            // stored path inside the server.
            var response = await client.GetAsync("/s/Ab3dEf7hIj");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Log in", await response.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/s/Old0000000")).StatusCode);
        }

        [Fact]
        public async Task MissingShortLinksAndUnknownPathsReachTheNotFoundPage()
        {
            var client = app.CreateClient();

            // Covers an unknown short link id, an unknown GET path and a POST to that path; all
            // three requests complete one after another before the loop checks them.
            foreach (var response in new[] { await client.GetAsync("/s/Zz9Zz9Zz9Z"), await client.GetAsync("/no/such/page"), await client.PostAsync("/no/such/page", null) })
            {
                Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                Assert.Contains("Resource Not Found", await response.Content.ReadAsStringAsync());
            }
        }
    }
}
