using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalvaTra.Server.Core;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql;
using Xunit;
using CalvaTra.Tests;
using ExternalServicesProgram = CalvaTra.Stubs.ExternalServices.Program;

namespace CalvaTra.Areas.Tests
{
    /// <summary>
    /// The real program on an application database of its own with one company database, and the outside services
    /// (address lookup, Twilio) served by stubs/ExternalServices on a loopback port. Both databases are dropped at the end.
    /// </summary>
    public class AreasApp : CoreApp, IAsyncLifetime
    {
        public WebApplication ExternalServices { get; private set; }

        public string ExternalServicesUrl { get; private set; }

        public HttpClient Outside { get; private set; }

        public string CompanyId { get; private set; }

        public async Task InitializeAsync()
        {
            ExternalServices = ExternalServicesProgram.CreateApp(new[] { "--urls=http://127.0.0.1:0" });
            await ExternalServices.StartAsync();
            ExternalServicesUrl = ExternalServices.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Outside = new HttpClient { BaseAddress = new Uri(ExternalServicesUrl) };

            CompanyId = Guid.NewGuid().ToString();
            using (var scope = Services.CreateScope())
            {
                var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                db.Companies.Add(new Company
                {
                    Id = CompanyId,
                    Name = "Areas Company",
                    Number = 1,
                    LegacyServerNumber = 1,
                    ConnectionString = ConnectionStringFor(DatabaseName + "_1"),
                    Added = DateTime.Now
                });
                await db.SaveChangesAsync();
            }
            ReloadConfiguration();
            // The company database is made by the migration chain, one migration at a time as CompaniesService does.
            using var companyDb = CompanyDb();
            var migrator = companyDb.Database.GetService<IMigrator>();
            foreach (var migration in (await companyDb.Database.GetPendingMigrationsAsync()).OrderBy(m => m))
                await migrator.MigrateAsync(migration);
            // Every company has its "#" system setup row (the company's own address and settings).
            companyDb.SystemSetup.Add(new CalvaTra.DataModels.Configurations.SystemSetup { Id = "#", Name = "Areas Company" });
            await companyDb.SaveChangesAsync();
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            base.ConfigureWebHost(builder);
            // The outside addresses are settings; here they point at the stand-in (started before the program is built).
            builder.UseSetting("Twilio:BaseUrl", ExternalServicesUrl + "/twilio");
            builder.UseSetting("AddressLookup:Provider", "google");
            builder.UseSetting("AddressLookup:ApiKey", "google-key");
            builder.UseSetting("AddressLookup:Url", ExternalServicesUrl + "/google/maps/api/geocode/json");
        }

        public CompanyDbContext CompanyDb() => Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(CompanyId);

        /// <summary>A client whose requests name the company (header "CompanyId").</summary>
        public HttpClient CompanyClient()
        {
            var client = CreateCookieClient();
            client.DefaultRequestHeaders.Add("CompanyId", CompanyId);
            return client;
        }

        private bool userAdded;

        /// <summary>A client naming the company, signed in (through the sign-in page) as a user without claims.</summary>
        public async Task<HttpClient> SignedInClientAsync()
        {
            if (!userAdded)
                await AddUserAsync("areas-user@example.com");
            userAdded = true;
            var client = CompanyClient();
            Assert.Equal(System.Net.HttpStatusCode.Redirect, (await SignInAsync(client, "areas-user@example.com")).StatusCode);
            return client;
        }

        public async Task GiveOutsideAsync(string path, object data)
        {
            (await Outside.PostAsJsonAsync("/_data/" + path, data)).EnsureSuccessStatusCode();
        }

        public async Task<List<Dictionary<string, object>>> TwilioMessagesAsync() =>
            await Outside.GetFromJsonAsync<List<Dictionary<string, object>>>("/_data/twilio/messages");

        async Task IAsyncLifetime.DisposeAsync()
        {
            if (ExternalServices != null)
                await ExternalServices.DisposeAsync();
            // The databases named after the application database go with it (CoreApp).
            Dispose();
        }
    }
}
