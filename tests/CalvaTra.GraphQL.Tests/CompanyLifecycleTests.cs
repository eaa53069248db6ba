using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.Services.CompanyDb.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.Tests;
using HotChocolate.Subscriptions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Xunit;

namespace CalvaTra.GraphQL.Tests
{
    /// <summary>
    /// Companies through GraphQL: add (migrated and seeded, its progress pushed to the subscription topic
    /// through the NLog target), list, migration stepping and delete with the database.
    /// </summary>
    public class CompanyLifecycleTests : IClassFixture<GraphQLApp>
    {
        private readonly GraphQLApp app;

        public CompanyLifecycleTests(GraphQLApp app) => this.app = app;

        private async Task<List<string>> AppliedAsync(string companyId)
        {
            using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(companyId);
            return (await db.Database.GetAppliedMigrationsAsync()).OrderBy(m => m).ToList();
        }

        [Fact]
        public async Task CompanyIsAddedSteppedThroughItsMigrationsAndDeletedWithItsDatabase()
        {
            var client = await app.AdminClientAsync();
            var server = new NpgsqlConnectionStringBuilder(CoreApp.ServerConnection);
            var database = app.DatabaseName + "_gql";
            await using var statuses = await app.Services.GetRequiredService<ITopicEventReceiver>().SubscribeAsync<List<CompanyAddStatus>>("CompanyAddStatuses");

            var added = await GraphQLApp.PostAsync(client, @"mutation($c: PostgresConnectionInfoInput) {
                companyAdd(names: { name: ""Graph Company"", shortName: ""GRAPH"", initials: ""GC"" }, seedData: [], connection: $c, number: 7) { companyId eventId } }",
                new { c = new { server = server.Host, port = server.Port, database, userId = server.Username, password = server.Password } });
            Assert.True(added["errors"] == null, GraphQLApp.Errors(added));
            var id = (string)added["data"]["companyAdd"]["companyId"];

            using (var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(5)))
            {
                await foreach (var status in statuses.ReadEventsAsync().WithCancellation(timeout.Token))
                    if (status.Any(s => s.CompanyId == id && s.EventId == "company_add_finished"))
                        break;
            }
            var companies = await GraphQLApp.PostAsync(client, @"{ companies(where: { number: { eq: 7 } }) { id name } }");
            Assert.True(companies["errors"] == null, GraphQLApp.Errors(companies));
            var applied = await AppliedAsync(id);

            await using var migrating = await app.Services.GetRequiredService<ITopicEventReceiver>().SubscribeAsync<CompanyMigrationStatus>("CompanyMigrationStatus");
            using var migratingTimeout = new CancellationTokenSource(TimeSpan.FromMinutes(5));
            var steps = migrating.ReadEventsAsync().GetAsyncEnumerator(migratingTimeout.Token);
            async Task CompletedAsync(string m)
            {
                while (await steps.MoveNextAsync() && !(steps.Current.CompanyId == id && steps.Current.MigrationId == m && steps.Current.Status == MigrationStatus.Completed)) { }
            }

            // One step down, then back up to the last migration.
            const string apply = "mutation($id: String, $m: String) { companyMigrationApply(companyId: $id, migration: $m) { status } }";
            var down = await GraphQLApp.PostAsync(client, apply, new { id, m = applied[^2] });
            Assert.Equal("APPLYING", (string)down["data"]["companyMigrationApply"]["status"]);
            Assert.Equal(applied.Count - 1, (await CoreApp.WaitForAsync(() => AppliedAsync(id), a => a.Count == applied.Count - 1)).Count);
            var pending = await GraphQLApp.PostAsync(client, "query($id: String) { company(id: $id) { migrations(where: { status: { eq: PENDING } }) { name } } }", new { id });
            Assert.Equal(applied[^1], (string)Assert.Single(pending["data"]["company"]["migrations"].AsArray())["name"]);
            await GraphQLApp.PostAsync(client, apply, new { id, m = applied[^1] });
            await CompletedAsync(applied[^1]);
            Assert.Equal(applied, await AppliedAsync(id));

            // Applying the migration the database is already at changes nothing (the last one's Down would drop customer.setup_date).
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(id))
            {
                db.Customer.Add(new Customer { Id = "MIG1", Name = "Set Up" });
                await db.SaveChangesAsync();
                await db.Database.ExecuteSqlRawAsync("UPDATE customer SET setup_date = '2024-01-02' WHERE id = 'MIG1'");
            }
            await GraphQLApp.PostAsync(client, apply, new { id, m = applied[^1] });
            await CompletedAsync(applied[^1]);
            Assert.Equal(applied, await AppliedAsync(id));
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(id))
                Assert.Equal(new DateTime(2024, 1, 2), await db.Database.SqlQueryRaw<DateTime?>("SELECT setup_date AS \"Value\" FROM customer WHERE id = 'MIG1'").SingleAsync());

            var deleted = await GraphQLApp.PostAsync(client, "mutation($id: String) { companyDelete(id: $id, deleteDatabase: true) { companyId } }", new { id });
            Assert.True(deleted["errors"] == null, GraphQLApp.Errors(deleted));
            Assert.False(await CoreApp.DatabaseExistsAsync(database));
            var left = await GraphQLApp.PostAsync(client, @"{ companies(where: { number: { eq: 7 } }) { id } }");
            Assert.Empty(left["data"]["companies"].AsArray());
        }

        [Fact]
        public async Task UploadedBackupRestoresIntoANewCompanyAndIsListedNamedAndDownloaded()
        {
            using (var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(await app.Company))
            {
                db.Customer.Add(new Customer { Id = "BK1", Name = "Backed Up" });
                await db.SaveChangesAsync();
            }
            var server = new NpgsqlConnectionStringBuilder(CoreApp.ServerConnection);
            // A backup file as the program's backups start: the metadata header, then pg_dump's script.
            var dump = Process.Start(new ProcessStartInfo("/usr/bin/pg_dump", $"-h {server.Host} -p {server.Port} -U {server.Username} {app.DatabaseName}_1") { RedirectStandardOutput = true });
            var backup = "-- <SOLMEREN_METADATA>\n-- DO NOT EDIT THESE LINES!!\n-- {\"CompanyName\":\"Company 1\"}\n-- </SOLMEREN_METADATA>\n" + await dump.StandardOutput.ReadToEndAsync();
            var operations = JsonSerializer.Serialize(new
            {
                query = "mutation($c: PostgresConnectionInfoInput, $f: Upload) { companyAddWithBackup(names: { name: \"Restored Company\" }, connection: $c, number: 9, file: $f) { companyId } }",
                variables = new { c = new { server = server.Host, port = server.Port, database = app.DatabaseName + "_restored", userId = server.Username, password = server.Password }, f = (string)null }
            });
            var client = await app.AdminClientAsync();

            // A multipart request without a GraphQL-preflight header, as HotChocolate 12 took it.
            var response = await client.PostAsync("/graphql", new MultipartFormDataContent
            {
                { new StringContent(operations), "operations" }, { new StringContent("{\"0\": [\"variables.f\"]}"), "map" }, { new StringContent(backup), "0", "restore.pgsql" }
            });

            var added = JsonNode.Parse(await response.Content.ReadAsStringAsync());
            Assert.True(added["errors"] == null, GraphQLApp.Errors(added));
            var id = (string)added["data"]["companyAddWithBackup"]["companyId"];
            Assert.True(await CoreApp.WaitForAsync(async () =>
            {
                using var db = app.Services.GetRequiredService<CompanyDbFactory>().CreateDbContextFromCompanyId(id);
                return await db.Customer.AnyAsync(c => c.Id == "BK1");
            }, restored => restored));
            var listed = await GraphQLApp.PostAsync(client, "query($id: String) { companyBackups(companyId: $id) { name } companyBackupName(backupName: \"restore.pgsql\", companyId: $id) }", new { id });
            Assert.Equal("restore.pgsql", (string)Assert.Single(listed["data"]["companyBackups"].AsArray())["name"]);
            Assert.Equal("Company 1", (string)listed["data"]["companyBackupName"]);
            Assert.Equal(backup, await client.GetStringAsync($"/api/backups/download?backupName=restore.pgsql&companyId={id}"));
        }
    }
}
