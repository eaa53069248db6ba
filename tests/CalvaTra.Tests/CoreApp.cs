/*
 * Runs the real program for the tests, each fixture instance against its own freshly named
 * PostgreSQL application database. It offers the shared helpers: company and user creation, cookie
 * sign-in, antiforgery token scraping, and polling. Company databases are named DatabaseName plus
 * a suffix, so Dispose, which drops every database whose name starts with DatabaseName, removes
 * them too. Test parallelization is turned off for the assembly, so fixtures sharing one
 * PostgreSQL server run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalvaTra.Server.Core;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalvaTra.Tests
{
    /// <summary>
    /// The real program on an application database of its own (dropped, with the company
    /// databases named after it, at the end).
    /// </summary>
    public class CoreApp : WebApplicationFactory<Program>
    {
        // As Program sets it, before a test's own use of Npgsql (DatabaseExistsAsync before the start) fixes it.
        static CoreApp() => AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

        /// <summary>
        /// CALVATRA_TEST_POSTGRES, when set, replaces the local default server.
        /// </summary>
        public static string ServerConnection =>
            Environment.GetEnvironmentVariable("CALVATRA_TEST_POSTGRES") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres";

        /// <summary>
        /// Twelve hex digits of a new GUID keep the name unique per fixture and in lower case,
        /// which PostgreSQL accepts without quotes.
        /// </summary>
        public string DatabaseName { get; } = "calvatra_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public string BackupsPath { get; } = Path.Combine(Path.GetTempPath(), "calvatra-backups-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The form SystemBackupsService reads: Server, Port, Database, User Id, Password.
        /// </summary>
        public static string ConnectionStringFor(string database)
        {
            var server = new NpgsqlConnectionStringBuilder(ServerConnection);
            return $"Server={server.Host};Port={server.Port};Database={database};User Id={server.Username};Password={server.Password}";
        }

        public string ConnectionString => ConnectionStringFor(DatabaseName);

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // These settings point the program at this fixture's database and backup folder in
            // place of its own configuration.
            builder.UseSetting("ConnectionStrings:DefaultConnection", ConnectionString);
            builder.UseSetting("Paths:Backups", BackupsPath);
            builder.UseSetting("Paths:Postgres", "/usr/bin");
            builder.UseSetting("Backups:MaintenanceDatabase", "postgres");
        }

        /// <summary>
        /// Redirects are not followed, so tests can assert the 302 and its Location; cookies are
        /// kept, so a sign-in lasts across requests.
        /// </summary>
        public HttpClient CreateCookieClient() =>
            CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, HandleCookies = true });

        /// <summary>
        /// Reload re-reads every configuration provider, which is how new company rows become
        /// configuration entries.
        /// </summary>
        public void ReloadConfiguration() =>
            ((IConfigurationRoot)Services.GetRequiredService<IConfiguration>()).Reload();

        /// <summary>
        /// A company row and its database, made from the company model, or with migrate by the migration chain one
        /// migration at a time, as CompaniesService makes one.
        /// </summary>
        public async Task<string> AddCompanyAsync(int number, string name = null, bool migrate = false)
        {
            var id = Guid.NewGuid().ToString();
            using (var scope = Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // Every company added here sits on legacy server 1.
                db.Companies.Add(new Company
                {
                    Id = id,
                    Name = name ?? $"Company {number}",
                    Number = number,
                    LegacyServerNumber = 1,
                    ConnectionString = ConnectionStringFor($"{DatabaseName}_{number}"),
                    Added = DateTime.Now
                });
                await db.SaveChangesAsync();
            }
            // Reloaded so that the new row's connection string is in configuration, keyed by the
            // id, before the company database is opened by that id.
            ReloadConfiguration();
            using var companyDb = Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(id);
            // The pending migrations are sorted by name and applied one by one, each MigrateAsync
            // call targeting that migration; EnsureCreatedAsync instead builds the current model's
            // schema directly.
            if (migrate)
                foreach (var migration in (await companyDb.Database.GetPendingMigrationsAsync()).OrderBy(m => m))
                    await companyDb.Database.GetService<IMigrator>().MigrateAsync(migration);
            else
                await companyDb.Database.EnsureCreatedAsync();
            return id;
        }

        public static async Task<string> AntiforgeryTokenAsync(HttpClient client, string url)
        {
            var page = await client.GetStringAsync(url);
            // Reads the hidden token from the rendered page; the pattern expects name, type and
            // value in that order, and a page without the field yields no token.
            return Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>
        /// A user whose user name is also the e-mail address, with the password the tests sign in with.
        /// </summary>
        public async Task<User> AddUserAsync(string name, params Claim[] claims)
        {
            using var scope = Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
            var user = new User { UserName = name, Email = name };
            // A failed create, such as one for a duplicate name, fails the test here rather than
            // later.
            Assert.True((await users.CreateAsync(user, "Secret-Pass1")).Succeeded);
            foreach (var claim in claims)
                await users.AddClaimAsync(user, claim);
            return user;
        }

        /// <summary>
        /// Signs the client in through the sign-in page (Identity's login form).
        /// </summary>
        public static async Task<HttpResponseMessage> SignInAsync(HttpClient client, string name, string password = "Secret-Pass1")
        {
            // The login page is fetched first for its antiforgery token; with a cookie client, the
            // matching cookie is kept as well.
            var token = await AntiforgeryTokenAsync(client, "/Identity/Account/Login");
            return await client.PostAsync("/Identity/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Input.Email"] = name, ["Input.Password"] = password, ["__RequestVerificationToken"] = token
            }));
        }

        public static async Task<bool> DatabaseExistsAsync(string database)
        {
            // Connects to the postgres maintenance database, because the database asked about may
            // not exist.
            await using var connection = new NpgsqlConnection(ServerConnection + ";Database=postgres");
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand("SELECT count(*) FROM pg_database WHERE datname = @name", connection);
            command.Parameters.AddWithValue("name", database);
            return (long)await command.ExecuteScalarAsync() > 0;
        }

        /// <summary>
        /// Polls probe every half second until done accepts its value or the time (default 300
        /// seconds) runs out. It then returns the last value instead of throwing, so the caller's
        /// assertion reports the failure. Exceptions from probe or done are ignored before the
        /// deadline; one thrown after it propagates.
        /// </summary>
        public static async Task<T> WaitForAsync<T>(Func<Task<T>> probe, Func<T, bool> done, int seconds = 300)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                T value = default;
                try
                {
                    value = await probe();
                    if (done(value))
                        return value;
                }
                catch (Exception) when (DateTime.UtcNow < until)
                {
                }
                if (DateTime.UtcNow > until)
                    return value;
                await Task.Delay(500);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The host is shut down before the databases it uses are dropped.
            base.Dispose(disposing);
            if (!disposing)
                return;
            // Clears this process's pooled connections; WITH (FORCE) below ends any other sessions
            // still open on a database.
            NpgsqlConnection.ClearAllPools();
            using var connection = new NpgsqlConnection(ServerConnection + ";Database=postgres");
            connection.Open();
            using var list = new NpgsqlCommand("SELECT datname FROM pg_database WHERE datname LIKE @prefix", connection);
            // The pattern is DatabaseName followed by anything, such as the _5, _added, _copy and
            // _page company databases.
            list.Parameters.AddWithValue("prefix", DatabaseName + "%");
            var names = new System.Collections.Generic.List<string>();
            using (var reader = list.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            foreach (var name in names)
            {
                // Each name is double-quoted as an identifier in the DROP statement.
                using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{name}\" WITH (FORCE)", connection);
                drop.ExecuteNonQuery();
            }
            if (Directory.Exists(BackupsPath))
                Directory.Delete(BackupsPath, true);
        }
    }
}
