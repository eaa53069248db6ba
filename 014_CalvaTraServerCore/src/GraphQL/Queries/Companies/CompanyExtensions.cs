/*
 * Adds fields to the Company GraphQL type that read from that company's own database rather than
 * the shared one: its schema migrations and the branding values in its setup record. Each branding
 * resolver calls GetSetupRecord separately, so a query that asks for several of these fields opens
 * a context and queries the setup row once per field. Only Migrations carries the SystemAdmin
 * policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.GraphQL.Mutations;
using CalvaTra.Server.Core.Services;
using CalvaTra.DataModels.Configurations;
using CalvaTra.Server.Data;
using CalvaTra.Server.Data.Services;

namespace CalvaTra.Server.Core.GraphQL.Queries.Companies
{
    [ExtendObjectType(typeof(Company))]
    public class CompanyExtensions
    {
        [Authorize(Policy = "SystemAdmin"), UseFiltering, UseSorting]
        public async Task<IEnumerable<Migration>> Migrations([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext dbContext = factory.CreateDbContextFromCompanyId(company.Id);

            IEnumerable<Migration> pendingMigrations = (await dbContext.Database.GetPendingMigrationsAsync(ct)).Select(m => new Migration(m, MigrationStatus.Pending, company.Id));
            // Pending and applied migrations are merged into one list ordered by Added descending,
            // so pending entries are interleaved with applied ones rather than grouped first.
            return pendingMigrations.Concat((await dbContext.Database.GetAppliedMigrationsAsync(ct)).Select(m => new Migration(m, MigrationStatus.Applied, company.Id))).OrderByDescending(m => m.Added);
        }

        public async Task<string> Icon([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            SystemSetup setup = await GetSetupRecord(company, factory, ct);

            // A missing icon still yields a data URI with an empty payload after the prefix, so
            // clients always receive a string.
            return "data:image/png;base64," + Convert.ToBase64String(setup.Icon ?? Array.Empty<byte>());
        }

        public async Task<string> IconFilename([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            SystemSetup setup = await GetSetupRecord(company, factory, ct);
            // The fallback record sets no file name, so this field and LogoFilename return null
            // when the company has no setup row.
            return setup.IconFileName;
        }

        public async Task<string> Initials([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            SystemSetup setup = await GetSetupRecord(company, factory, ct);

            // A stored row may have null Initials, so the value is coalesced to an empty string
            // here.
            return setup.Initials ?? "";
        }

        public async Task<string> Logo([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            SystemSetup setup = await GetSetupRecord(company, factory, ct);

            return "data:image/png;base64," + Convert.ToBase64String(setup.Logo ?? Array.Empty<byte>());
        }

        public async Task<string> LogoFilename([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            SystemSetup setup = await GetSetupRecord(company, factory, ct);

            return setup.LogoFileName;
        }

        public async Task<string> ShortName([Parent] Company company, [Service] CompanyDbFactory factory, CancellationToken ct)
        {
            SystemSetup setup = await GetSetupRecord(company, factory, ct);

            return setup.ShortName;
        }

        private static async Task<SystemSetup> GetSetupRecord(Company company, CompanyDbFactory factory, CancellationToken ct)
        {
            // Setup data lives in the single row whose Id is "#", and when it is absent a blank
            // record with empty Name, ShortName and Initials is returned instead, so callers never
            // receive a null setup.
            SystemSetup setup = await factory.CreateDbContextFromCompanyId(company.Id).SystemSetup.FirstOrDefaultAsync(r => r.Id == "#", ct);
            setup ??= new SystemSetup
            {
                Id = "#",
                Name = "",
                ShortName = "",
                Initials = ""
            };

            return setup;
        }
    }
}
