/*
 * NLog target that turns structured log events into live notifications: GraphQL subscription
 * topics through ITopicEventSender, and record-change calls on NotificationsHub. WriteAsyncTask
 * renders the Host and Layout for each event and collects its properties. HandleLog then branches
 * on the "EventId" property. Events without a "CompanyId" property cover system backups and
 * company duplicate, add, restore, import and migrate progress, whose "Data" JSON is deserialized
 * into the matching model and published. Events with "CompanyId" either report changed records
 * and, for ledger bank transactions, push the transaction to a statement topic, or publish company
 * backup data. Each handled event resolves its services from a new scope of Program.HostInstance.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.Wrappers;
using HotChocolate.Subscriptions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalvaTra.Server.Core.Hubs;
using System.Threading;
using Newtonsoft.Json;
using CalvaTra.Server.Core.Services.StatementReconciliation;
using CalvaTra.Events.Postgres.Models;
using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models;
using CalvaTra.Server.Core.GraphQL.Subscriptions.StatementReconciliation.Models;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.Services.Backups.Models;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Core.Services.CompanyDb.Models;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// The name given here is the one NLog configuration uses to select this target type.
    /// </summary>
    [Target("InternalHandler")]
    public sealed class NLogInternalHandlerTarget : AsyncTaskTarget
    {

        public NLogInternalHandlerTarget()
        {
            // Needed so GetAllProperties returns the structured-logging properties (EventId,
            // CompanyId, DataId, Data) that HandleLog reads.
            IncludeEventProperties = true;
            Host = "localhost";
        }

        [RequiredParameter]
        public Layout Host { get; set; }
        
        /// <summary>
        /// AsyncTaskTarget calls this for each queued event; the returned task is what the base
        /// class awaits before it moves on.
        /// </summary>
        protected override Task WriteAsyncTask(LogEventInfo logEvent, CancellationToken token) =>
            HandleLog(RenderLogEvent(Host, logEvent), RenderLogEvent(Layout, logEvent), GetAllProperties(logEvent));

        private static async Task HandleLog(string hostName, string message, IDictionary<string, object> properties) 
        {
            // Every branch below compares this value; a non-string property value becomes null
            // through "as".
            string eventId = properties["EventId"] as string;

            // The presence of CompanyId, not the event name, picks between the system-level branch
            // set and the per-company branch set.
            if (!properties.Any(p => p.Key == "CompanyId"))
            {
                if (eventId == "system_backup_created" || eventId == "system_backup_deleted" || eventId == "system_backup_restored"
                    || eventId == "system_backup_restoring")
                {
                    // The target is built by NLog through its parameterless constructor, not by
                    // dependency injection, so services are fetched from the running host instead.
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    // "Data" holds one serialized item, wrapped in a one-element list because that
                    // is the payload shape this topic carries.
                    await sender.SendAsync("SystemBackups", new List<SystemBackup> { JsonConvert.DeserializeObject<SystemBackup>(properties["Data"] as string) });
                }
                else if (eventId == "system_backup_log")
                {
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    await sender.SendAsync("SystemBackupLogs", new List<SystemBackupLog> { JsonConvert.DeserializeObject<SystemBackupLog>(properties["Data"] as string) });
                }
                else if (eventId == "company_duplication_started" || eventId == "company_duplication_finished")
                {
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    await sender.SendAsync("CompanyDuplicateStatuses", new List<CompanyDuplicateStatus> { JsonConvert.DeserializeObject<CompanyDuplicateStatus>(properties["Data"] as string) });
                }
                else if (eventId == "company_add_started" || eventId == "company_add_progress" || eventId == "company_add_finished")
                {
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    await sender.SendAsync("CompanyAddStatuses", new List<CompanyAddStatus> { JsonConvert.DeserializeObject<CompanyAddStatus>(properties["Data"] as string) });
                }
                else if (eventId == "company_restore_started" || eventId == "company_restore_progress" || eventId == "company_restore_finished")
                {
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    await sender.SendAsync("CompanyRestoreStatuses", new List<CompanyRestoreStatus> { JsonConvert.DeserializeObject<CompanyRestoreStatus>(properties["Data"] as string) });
                }
                else if (eventId == "company_import_create_finished" || eventId == "company_import_create_progress" || eventId == "company_import_create_error"
                    || eventId == "company_import_data_finished" || eventId == "company_import_data_progress" || eventId == "company_import_data_error"
                    || eventId == "company_import_migrate_finished" || eventId == "company_import_migrate_progress" || eventId == "company_import_migrate_error")
                {
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    // The topic name is built from the event name: "company_import_data_progress"
                    // contains "data" and goes to "CompanyImportDataStatuses";
                    // "company_import_create_error" matches neither test and keeps "Create".
                    var importType = "Create";
                    if (eventId.Contains("data"))
                    {
                        importType = "Data";
                    }
                    else if (eventId.Contains("migrate"))
                    {
                        importType = "Migrate";
                    }

                    await sender.SendAsync($"CompanyImport{importType}Statuses", new List<CompanyImportStatus> { JsonConvert.DeserializeObject<CompanyImportStatus>(properties["Data"] as string) });
                }
                else if (eventId == "company_migrate_status")
                {
                    var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                    var sender = serviceProvider.GetRequiredService<ITopicEventSender>();

                    // Unlike the other topics, this one receives a single object, not a list.
                    await sender.SendAsync("CompanyMigrationStatus", JsonConvert.DeserializeObject<CompanyMigrationStatus>(properties["Data"] as string));
                }
            }
            else 
            {
                var serviceProvider = Program.HostInstance.Services.CreateScope().ServiceProvider;
                var sender = serviceProvider.GetRequiredService<ITopicEventSender>();
            
                var hub = serviceProvider.GetRequiredService<NotificationsHub>();

                // When DataId is present, the record-change path is taken, and the company backup
                // branches below are skipped even for backup event names.
                if (properties.Any(p => p.Key == "DataId"))
                {
                    if (hub != null)
                    {
                        await hub.RecordsChanged(new List<RecordChange>
                        {
                            new()
                            {
                                // DataId is a JSON object turned into key/value pairs, so {"Id":
                                // 42} becomes [("Id", 42)], which allows composite keys.
                                Id = JsonConvert.DeserializeObject<Dictionary<string, object>>(properties["DataId"].ToString()).Select(d=>(d.Key, d.Value)).ToList(),
                                EventId = properties["EventId"].ToString()
                            }
                        });
                    }

                    // A prefix match, so every ledger_bank_transaction_* event also publishes the
                    // transaction to the statement topic.
                    if (eventId.StartsWith("ledger_bank_transaction"))
                    {
                        var dbFactory = serviceProvider.GetRequiredService<CompanyDbFactory>();
                        var db = dbFactory.CreateDbContextFromCompanyId(properties["CompanyId"].ToString());
                        var service = new BankStatementReconciliationService(db);

                        // Takes the value of the first key in DataId as the transaction id; {"Id":
                        // 42} gives 42, which is later parsed as the decimal 42.
                        var id = JsonConvert.DeserializeObject<Dictionary<string, object>>(properties["DataId"].ToString()).Select(d => (d.Key, d.Value)).ToList().First().Item2;

                        LedgerTransaction transaction;
                        // A deleted transaction can no longer be loaded, so only its id is sent.
                        if (eventId.EndsWith("deleted"))
                        {
                            transaction = new LedgerTransaction() { Id = decimal.Parse(id.ToString()) };
                        }
                        else
                        {
                            // FirstOrDefault leaves the transaction null when no match is found,
                            // and the event is still sent.
                            transaction = service.GetLedgerBankTransactions(decimal.Parse(id.ToString())).FirstOrDefault();
                        }

                        // The action is the last underscore-separated word, e.g.
                        // "ledger_bank_transaction_deleted" gives "deleted".
                        var eventType = eventId.Split("_").Last();
                        await sender.SendAsync("BankStatementTransactionsForStatement", new List<LedgerTransactionEvent> 
                        { 
                            new() 
                            { 
                                CompanyId = properties["CompanyId"].ToString(), 
                                Transaction = transaction,
                                Event = eventType
                            }
                        });
                    }
                }
                else if (eventId == "company_backup_created" || eventId == "company_backup_deleted" || eventId == "company_backup_restored"
                    || eventId == "company_backup_restoring")
                {
                    // Reached only for company events that have no DataId property.
                    await sender.SendAsync("CompanyBackups", new List<CompanyBackup> { JsonConvert.DeserializeObject<CompanyBackup>(properties["Data"] as string) });
                }
                else if (eventId == "company_backup_log")
                {
                    await sender.SendAsync("CompanyBackupLogs", new List<CompanyBackupLog> { JsonConvert.DeserializeObject<CompanyBackupLog>(properties["Data"] as string) });
                }
            }
        }
    }
}
