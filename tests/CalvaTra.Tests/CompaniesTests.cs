/*
 * Tests CompaniesService adding, duplicating and updating companies, each with a real PostgreSQL
 * database. CompaniesApp extends the shared host with one company added through the service. That
 * company is created on the first use of Added and is shared by the tests of a class. CompaniesApp
 * also has readers for a company's system setup name and for its application database row. Adding
 * and duplicating are followed by polling the setup name, because its expected value is the sign
 * that the database is ready.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Tests
{
    public class CompaniesApp : CoreApp
    {
        /// <summary>
        /// Holds the one task, so the company is added once however many tests await Added.
        /// </summary>
        private Task<string> added;

        /// <summary>
        /// A company added the way the code adds one: its database is made, migrated and seeded.
        /// </summary>
        public Task<string> Added => added ??= AddThroughServiceAsync();

        private async Task<string> AddThroughServiceAsync()
        {
            string id;
            using (var scope = Services.CreateScope())
            {
                var companies = scope.ServiceProvider.GetRequiredService<CompaniesService>();
                var seedData = scope.ServiceProvider.GetRequiredService<SeedDataService>();
                // The database name carries the DatabaseName prefix, so the fixture's Dispose
                // drops it; 5 is the company number.
                id = companies.Add(new CompanyNames { Name = "Added Company", ShortName = "ADDED", Initials = "AC" }, seedData.GetCompanySeedData(),
                    new PostgresConnectionInfo(ConnectionStringFor(DatabaseName + "_added")), null, 5);
            }
            // Waits until the system setup record holds the company's name before the id is handed
            // out.
            await WaitForAsync(() => SystemSetupNameAsync(id), name => name == "Added Company");
            return id;
        }

        public async Task<string> SystemSetupNameAsync(string companyId)
        {
            using var db = Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId);
            // The setup row has the fixed Id "#"; when there is no such row, the result is null.
            return (await db.SystemSetup.AsNoTracking().FirstOrDefaultAsync(s => s.Id == "#"))?.Name;
        }

        public async Task<Company> CompanyAsync(string id)
        {
            // Each call opens its own short-lived context from the factory and reads without
            // tracking.
            using var db = Services.GetRequiredService<Microsoft.EntityFrameworkCore.IDbContextFactory<ApplicationDbContext>>().CreateDbContext();
            return await db.Companies.AsNoTracking().FirstOrDefaultAsync(c => c.Id == id);
        }
    }

    public class CompaniesTests : IClassFixture<CompaniesApp>
    {
        private readonly CompaniesApp app;

        public CompaniesTests(CompaniesApp app) => this.app = app;

        [Fact]
        public async Task AddedCompanyHasItsMigratedAndSeededDatabase()
        {
            var id = await app.Added;

            Assert.Equal("Added Company", await app.SystemSetupNameAsync(id));
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(id);
            Assert.Empty(await db.Database.GetPendingMigrationsAsync());
            // The five customer types come from the seed data passed to Add.
            Assert.Equal(5, await db.Set<CalvaTra.DataModels.Contacts.CustomerType>().CountAsync());
            Assert.Equal(5, (await app.CompanyAsync(id)).Number);
        }

        [Fact]
        public async Task DuplicatedCompanyGetsACopyOfTheDatabase()
        {
            var source = await app.Added;
            Guid copy;
            using (var scope = app.Services.CreateScope())
            {
                // The copy gets number 6 and its own database; its id is returned as a Guid and
                // used in string form.
                copy = scope.ServiceProvider.GetRequiredService<CompaniesService>().DuplicateCompany(source, 6, null,
                    new CompanyNames { Name = "Copied Company", ShortName = "COPY", Initials = "CC" },
                    new PostgresConnectionInfo(CoreApp.ConnectionStringFor(app.DatabaseName + "_copy")));
            }

            var name = await CoreApp.WaitForAsync(() => app.SystemSetupNameAsync(copy.ToString()), n => n == "Copied Company");

            Assert.Equal("Copied Company", name);
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(copy.ToString());
            Assert.Equal(5, await db.Set<CalvaTra.DataModels.Contacts.CustomerType>().CountAsync());
            // The source keeps its name, so renaming the copy left it untouched.
            Assert.Equal("Added Company", await app.SystemSetupNameAsync(source));
        }

        [Fact]
        public async Task UpdateWithoutASystemSetupRecordEndsInTheCodesError()
        {
            // AddCompanyAsync builds the schema without seeding, so this company has no system
            // setup row for UpdateAsync to find.
            var id = await app.AddCompanyAsync(8);
            using var scope = app.Services.CreateScope();
            var companies = scope.ServiceProvider.GetRequiredService<CompaniesService>();
            var company = await companies.GetByIdAsync(id);

            var error = await Assert.ThrowsAsync<Exception>(() => companies.UpdateAsync(company, "EIGHT", "E"));

            Assert.Equal("System setup record not found.", error.Message);
        }
    }
}
