/*
 * Tests the user profile page and email confirmation against a host whose outgoing mail goes to a
 * fake SMTP server inside the test process. ProfileApp starts a loopback listener and points the
 * Smtp settings at its port. Its ReceiveMessageAsync answers one SMTP session and returns the
 * message text. Each test signs in an administrator and seeds data through scoped services. It
 * starts ReceiveMessageAsync before the request that sends mail, then awaits the captured text and
 * decodes quoted-printable breaks before looking for the confirmation link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Licensing;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    /// <summary>
    /// The program with its SMTP settings pointing at a listener that takes one message.
    /// </summary>
    public class ProfileApp : CoreApp
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port; the real port is read back from
        /// LocalEndpoint.
        /// </summary>
        public TcpListener Smtp { get; } = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>
        /// Started in the constructor so the port is assigned before ConfigureWebHost reads
        /// LocalEndpoint, and so connections can queue before ReceiveMessageAsync accepts one.
        /// </summary>
        public ProfileApp() => Smtp.Start();

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            base.ConfigureWebHost(builder);
            builder.UseSetting("Smtp:Host", "127.0.0.1");
            // The cast holds because a TcpListener bound to an IP address reports an IPEndPoint.
            builder.UseSetting("Smtp:Port", ((IPEndPoint)Smtp.LocalEndpoint).Port.ToString());
        }

        /// <summary>
        /// Accepts exactly one connection and plays the server side of a minimal SMTP session. It
        /// returns only the lines sent between DATA and the terminating lone dot, not the envelope
        /// commands.
        /// </summary>
        public async Task<string> ReceiveMessageAsync()
        {
            using var client = await Smtp.AcceptTcpClientAsync();
            using var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var data = new StringBuilder();
            // SMTP clients wait for the 220 greeting before sending EHLO, so this must be written
            // first.
            await writer.WriteLineAsync("220 localhost");
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                // Upper-cased because SMTP verbs are case-insensitive.
                var command = line.ToUpperInvariant();
                // Any command other than EHLO/HELO, DATA or QUIT, such as MAIL FROM or RCPT TO,
                // gets a plain 250 from the final else, which is enough for a client to reach
                // DATA.
                if (command.StartsWith("EHLO") || command.StartsWith("HELO")) await writer.WriteLineAsync("250 localhost");
                else if (command.StartsWith("DATA"))
                {
                    // After the 354 reply the client streams the message, which is collected line
                    // by line until the line holding only a dot.
                    await writer.WriteLineAsync("354 go on");
                    while ((line = await reader.ReadLineAsync()) != ".") data.AppendLine(line);
                    await writer.WriteLineAsync("250 taken");
                }
                else if (command.StartsWith("QUIT")) { await writer.WriteLineAsync("221 bye"); break; }
                else await writer.WriteLineAsync("250 ok");
            }
            // If the client closes without QUIT, the outer loop ends on null and whatever was
            // collected is still returned.
            return data.ToString();
        }
    }

    public class ProfileTests : IClassFixture<ProfileApp>
    {
        private readonly ProfileApp app;

        public ProfileTests(ProfileApp app) => this.app = app;

        /// <summary>
        /// Each test passes its own name because the fixture, and with it the user store, is shared
        /// by all tests in the class. The redirect assertion makes a failed login fail here rather
        /// than later in the test.
        /// </summary>
        private async Task<HttpClient> AdminClientAsync(string name)
        {
            await app.AddUserAsync(name, new Claim("SystemAdmin", "true"));
            var client = app.CreateCookieClient();
            Assert.Equal(HttpStatusCode.Redirect, (await CoreApp.SignInAsync(client, name)).StatusCode);
            return client;
        }

        [Fact]
        public async Task ProfileGivesOnlyValidLicenceKeysAndSendsTheVerificationEmail()
        {
            var client = await AdminClientAsync("root@example.com");
            string userId;
            // DbContext and UserManager are scoped services, so they come from a scope that is
            // disposed once seeding is done.
            using (var scope = app.Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // One key expires in 30 days and one expired a day ago, so the page must filter on
                // expiry rather than list every key.
                db.LicenseKeys.Add(new LicenseKey { Id = "k-valid", Name = "Seat 1", Key = "A", Expires = DateTime.UtcNow.AddDays(30) });
                db.LicenseKeys.Add(new LicenseKey { Id = "k-expired", Name = "Seat 2", Key = "B", Expires = DateTime.UtcNow.AddDays(-1) });
                await db.SaveChangesAsync();
                var user = new User { UserName = "clerk", Email = "clerk@example.com" };
                Assert.True((await scope.ServiceProvider.GetRequiredService<UserManager<User>>().CreateAsync(user)).Succeeded);
                userId = user.Id;
            }

            // Only 'Seat 1' may be offered; 'Seat 2' has expired.
            var page = await client.GetStringAsync($"/Users/Profile/{userId}");
            Assert.Contains("Seat 1", page);
            Assert.DoesNotContain("Seat 2", page);

            // Posts the profile form with the same username and email each time, changing only the
            // licence key. A fresh antiforgery token is fetched from the page on every call. A
            // handler, when given, is appended as ?handler= to select a named Razor Pages handler.
            async Task<HttpResponseMessage> SaveAsync(string key, string handler = null) => await client.PostAsync($"/Users/Profile/{userId}" + (handler == null ? "" : "?handler=" + handler),
                new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["Profile.Username"] = "clerk", ["Profile.Email"] = "clerk@example.com", ["Profile.LicenseKeyId"] = key,
                    ["__RequestVerificationToken"] = await CoreApp.AntiforgeryTokenAsync(client, $"/Users/Profile/{userId}")
                }));

            // An expired key is refused by re-rendering the page with 200 and a validation
            // message, while a valid key saves and redirects.
            var refused = await SaveAsync("k-expired");
            Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
            Assert.Contains("The licence key is not valid.", await refused.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.Redirect, (await SaveAsync("k-valid")).StatusCode);
            // A new scope reads the user back from the store, proving the valid key was saved and
            // not only accepted.
            using (var scope = app.Services.CreateScope())
                Assert.Equal("k-valid", (await scope.ServiceProvider.GetRequiredService<UserManager<User>>().FindByIdAsync(userId)).LicenseKeyId);

            // Started before the post and awaited after it, so the fake server is already
            // accepting when the program sends mail, even if the response waits for the send.
            var message = app.ReceiveMessageAsync();
            Assert.Equal(HttpStatusCode.Redirect, (await SaveAsync("k-valid", "SendVerificationEmail")).StatusCode);
            var mail = await message;
            Assert.Contains("clerk@example.com", mail);
            // The body is quoted-printable: removing soft line breaks (=CRLF) and turning =3D back
            // into = restores the URL so its path and userId parameter can be matched.
            Assert.Contains("/Identity/Account/ConfirmEmail?userId=", mail.Replace("=\r\n", "").Replace("=3D", "="));
        }

        [Fact]
        public async Task EmailConfirmationMailLinksToThisServersConfirmPage()
        {
            var client = await AdminClientAsync("confirmer@example.com");
            var user = await app.AddUserAsync("unconfirmed@example.com");
            var message = app.ReceiveMessageAsync();

            // The mutation confirms a new address for the unconfirmed user, which sends the mail
            // caught by the task started above.
            var sent = await client.PostAsJsonAsync("/graphql", new { query = "mutation($id: String, $e: String) { userEmailConfirm(userId: $id, email: $e) { success } }", variables = new { id = user.Id, e = "confirmed@example.com" } });

            Assert.Contains("\"success\":true", await sent.Content.ReadAsStringAsync());
            var link = Regex.Match((await message).Replace("=\r\n", "").Replace("=3D", "="), @"http://localhost/Identity/Account/ConfirmEmail\?\S+").Value;
            // A fresh client with no cookies opens it, so the link alone must be enough.
            Assert.Contains("Thank you for confirming your email.", await app.CreateClient().GetStringAsync(link));
            using var scope = app.Services.CreateScope();
            // EmailConfirmed being set shows the link's token was accepted, not just that the page
            // rendered.
            Assert.True((await scope.ServiceProvider.GetRequiredService<UserManager<User>>().FindByIdAsync(user.Id)).EmailConfirmed);
        }
    }
}
