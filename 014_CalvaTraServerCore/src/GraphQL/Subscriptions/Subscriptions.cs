/*
 * Exposes each topic the services publish to as a GraphQL subscription field. HotChocolate calls a
 * field once for each message published on its topic, and the field returns that message
 * unchanged. A publisher's topic string must match the Topic attribute exactly, and the payload
 * type it sends must match the field's parameter type.
 */
using System.Collections.Generic;
using CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models;
using CalvaTra.Server.Core.GraphQL.Subscriptions.LegacyServers.Models;
using CalvaTra.Server.Core.GraphQL.Subscriptions.StatementReconciliation.Models;
using CalvaTra.Server.Core.Services.Backups.Models;
using CalvaTra.Server.Core.Services.CompanyDb.Models;
using CalvaTra.Server.Core.Services.Models;
using HotChocolate;
using HotChocolate.Types;

namespace CalvaTra.Server.Core.GraphQL.Subscriptions
{
    /// <summary>
    /// The subscription root: one field per topic the services send to (ITopicEventSender), each passing on
    /// the message it was sent.
    /// </summary>
    public class Subscriptions
    {
        /// <summary>
        /// Backup and log topics carry lists, so one event can deliver several entries to every
        /// subscriber at once.
        /// </summary>
        [Subscribe, Topic("SystemBackups")]
        public List<SystemBackup> SystemBackups([EventMessage] List<SystemBackup> message) => message;

        [Subscribe, Topic("SystemBackupLogs")]
        public List<SystemBackupLog> SystemBackupLogs([EventMessage] List<SystemBackupLog> message) => message;

        [Subscribe, Topic("CompanyBackups")]
        public List<CompanyBackup> CompanyBackups([EventMessage] List<CompanyBackup> message) => message;

        [Subscribe, Topic("CompanyBackupLogs")]
        public List<CompanyBackupLog> CompanyBackupLogs([EventMessage] List<CompanyBackupLog> message) => message;

        [Subscribe, Topic("CompanyDuplicateStatuses")]
        public List<CompanyDuplicateStatus> CompanyDuplicateStatuses([EventMessage] List<CompanyDuplicateStatus> message) => message;

        [Subscribe, Topic("CompanyAddStatuses")]
        public List<CompanyAddStatus> CompanyAddStatuses([EventMessage] List<CompanyAddStatus> message) => message;

        [Subscribe, Topic("CompanyRestoreStatuses")]
        public List<CompanyRestoreStatus> CompanyRestoreStatuses([EventMessage] List<CompanyRestoreStatus> message) => message;

        /// <summary>
        /// The three import topics share the CompanyImportStatus payload. Only the topic string
        /// tells the create, data and migrate stages apart.
        /// </summary>
        [Subscribe, Topic("CompanyImportCreateStatuses")]
        public List<CompanyImportStatus> CompanyImportCreateStatuses([EventMessage] List<CompanyImportStatus> message) => message;

        [Subscribe, Topic("CompanyImportDataStatuses")]
        public List<CompanyImportStatus> CompanyImportDataStatuses([EventMessage] List<CompanyImportStatus> message) => message;

        [Subscribe, Topic("CompanyImportMigrateStatuses")]
        public List<CompanyImportStatus> CompanyImportMigrateStatuses([EventMessage] List<CompanyImportStatus> message) => message;

        /// <summary>
        /// Unlike the list topics, each migration status event is a single object.
        /// </summary>
        [Subscribe, Topic("CompanyMigrationStatus")]
        public CompanyMigrationStatus CompanyMigrationStatus([EventMessage] CompanyMigrationStatus message) => message;

        [Subscribe, Topic("GetLegacyServersStatus")]
        public LegacyServerStatusEvent GetLegacyServersStatus([EventMessage] LegacyServerStatusEvent message) => message;

        /// <summary>
        /// This topic is not split by company, so every subscriber gets every company's events.
        /// Each item carries its own CompanyId so clients can tell them apart.
        /// </summary>
        [Subscribe, Topic("BankStatementTransactionsForStatement")]
        public List<LedgerTransactionEvent> BankStatementTransactionsForStatement([EventMessage] List<LedgerTransactionEvent> message) => message;
    }
}
