/*
 * Provides the GraphQL query fields for bank statement reconciliation and adds them to the Queries
 * root type. Every field requires the BankStatementReconciliationRead policy. Most fields create a
 * company database context from the factory. They then return either a composed IQueryable, which
 * HotChocolate can still filter and sort, or a result that has already been loaded. Transaction
 * lists come from the reconciliation service's ledger bank transactions, narrowed to one statement
 * when an id is given. The report field reads rows from a database function and folds them into a
 * single report, and the URL field builds pdf and screen links for a stored report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.StatementReconciliation;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.GraphQL.DTOs;
using CalvaTra.Server.Data.Repositories.Accounts;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec
{
    [ExtendObjectType(typeof(Queries))]
    public class BankStatementRec
    {
        /// <summary>
        /// The value is fixed, so the useful answer is whether the policy lets this field resolve
        /// at all.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationRead")]
        public bool? CanViewBankStatementReconciliation() => true;
        
        [Authorize(Policy = "BankStatementReconciliationRead")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<BankStatement> BankStatements(
            [Service] IDbContextFactory<CompanyDbContext> contextFactory
        )
        {
            // The context is created here rather than in a using block because the IQueryable runs
            // later, after the filtering and sorting middleware has added its clauses, and it
            // needs the context at that point.
            var context = contextFactory.CreateDbContext();

            // Each statement is projected into the BankStatement shape. The account id is turned
            // into a string for GlAccountDTO, and each transaction is wrapped through the
            // LedgerTransaction constructor.
            return context.BankStatements
                    .Include(s => s.GlAccount)
                    .Include(s => s.Transactions)
                    .Select(s => new BankStatement
                    {
                        Id = s.Id,
                        Date = s.Date,
                        StartBalance = s.StartBalance,
                        Debits = s.Debits,
                        Credits = s.Credits,
                        EndBalance = s.EndBalance,
                        GlAccountId = s.GlAccountId,
                        GlAccount = new GlAccountDTO
                        {
                            Id = s.GlAccount.Id.ToString(),
                            Name = s.GlAccount.Name,
                            BankAccountId = s.GlAccount.BankAccountId
                        },
                        Transactions = s.Transactions.Select(t => new LedgerTransaction(t))
                    });
        }

        [Authorize(Policy = "BankStatementReconciliationRead")]
        public async Task<long?> BankStatementMostRecentBankAccount(
            [Service] IDbContextFactory<CompanyDbContext> contextFactory
        )
        {
            var context = contextFactory.CreateDbContext();

            // The account of the statement with the latest Date is chosen. When there are no
            // statements, FirstOrDefaultAsync gives the default value instead of throwing.
            return await context.BankStatements
                .OrderByDescending(s => s.Date)
                .Select(s => s.GlAccountId)
                .FirstOrDefaultAsync();
        }

        [Authorize(Policy = "BankStatementReconciliationRead")]
        [UseFiltering]
        [UseSorting]
        public IOrderedQueryable<BankStatementAccount> BankStatementAccounts(
            [Service] IDbContextFactory<CompanyDbContext> contextFactory
        )
        {
            var context = contextFactory.CreateDbContext();

            // Only GL accounts with Statement1Type "B" or "C" are listed. The Id ordering is the
            // default, and the sorting middleware may replace it.
            return context.GlAccount
                .Where(g => g.Statement1Type == "B" || g.Statement1Type == "C")
                .Select(g => new BankStatementAccount
                {
                    Id = g.Id,
                    Name = g.Name
                })
                .OrderBy(g => g.Id);
        }

        [Authorize(Policy = "BankStatementReconciliationRead")]
        [UseFiltering]
        [UseSorting]
        public async Task<IQueryable<LedgerTransaction>> BankStatementTransactions(
            long? statementId,
            [Service] IDbContextFactory<CompanyDbContext> contextFactory,
            [Service] BankStatementReconciliationService reconciliationService
        )
        {
           // Without a statement id, every ledger bank transaction is returned, and the
           // zero-amount filter below is not applied.
           if (statementId is null) {
               return reconciliationService.GetLedgerBankTransactions();
           }
           
           var context = contextFactory.CreateDbContext();
           
           // If no statement has this id, bankGlAccountId stays 0. Only unassigned transactions
           // whose BankGlAccountId is 0 could then match.
           long bankGlAccountId = await context.BankStatements
                .Where(s => s.Id == statementId)
                .Select(s => s.GlAccountId)
                .FirstOrDefaultAsync();

           // For a statement on account 12, this returns transactions already tied to that
           // statement plus unassigned, non-internal transactions on account 12. Rows where both
           // Debit and Credit are 0 are then dropped.
           return reconciliationService.GetLedgerBankTransactions()
               .Where(t => t.BankStatementId == statementId || 
                   ((t.BankStatementId == null) && (t.BankGlAccountId == bankGlAccountId) && (t.IsInternal == false)))
               .Where(t => t.Debit > 0 || t.Credit > 0);
        }

        [Authorize(Policy = "BankStatementReconciliationRead")]
        public async Task<ReconciliationReport?> BankStatementReconciliationReport(
            long statementId,
            [Service] IDbContextFactory<CompanyDbContext> contextFactory
        )
        {
            var context = contextFactory.CreateDbContext();
            
            
            // FromSqlInterpolated sends statementId as a SQL parameter rather than splicing it
            // into the text. Each returned row carries both report-level totals and one
            // transaction.
            List<OutstandingTransactionReportItem> reportItems = 
                await context.OutstandingTransactionReportItems
                .FromSqlInterpolated($"SELECT * FROM bank_statement_outstanding_transactions({statementId})")
                .ToListAsync();

            // With no rows there are no totals to read, so the field resolves to null.
            if (reportItems.Count == 0)
            {
                return null;
            }


            // Every report-level figure below is taken from this first row only.
            var firstResult = reportItems.First();
            
            // The rows are sorted into three lists by their flags. A row with several flags
            // appears in each matching list, and a row with no flag appears in none.
            return new ReconciliationReport
            {
                StatementId = firstResult.StatementId,
                BankGlAccountId = firstResult.BankGlAccountId,
                StatementDate = firstResult.StatementDate,
                StartBalance = firstResult.StartBalance,
                EndBalance = firstResult.EndBalance,
                Debits = firstResult.Debits,
                Credits = firstResult.Credits,
                DebitsOutstanding = firstResult.DebitsOutstanding,
                CreditsOutstanding = firstResult.CreditsOutstanding,
                DebitsReturned = firstResult.DebitsReturned,
                DebitsReturnedFuture = firstResult.DebitsReturnedFuture,
                DebitsInternal = firstResult.DebitsInternal,
                CreditsReturned = firstResult.CreditsReturned,
                CreditsReturnedFuture = firstResult.CreditsReturnedFuture,
                CreditsInternal = firstResult.CreditsInternal,
                AdjustedBankBalance = firstResult.AdjustedBankBalance,
                ComputerBalance = firstResult.ComputerBalance,
                Difference = firstResult.Difference,
                OutstandingTransactions = reportItems
                    .Where(t => t.IsOutstanding)
                    .Select(t => new LedgerTransaction(t)).ToList(),
                FutureReturnedTransactions = reportItems
                    .Where(t => t.IsReturnedFuture)
                    .Select(t => new LedgerTransaction(t)).ToList(),
                InternalTransactions = reportItems
                    .Where(t => t.IsInternal)
                    .Select(t => new LedgerTransaction(t)).ToList()
                
            };
        }

        [Authorize(Policy = "BankStatementReconciliationRead")]
        public async Task<Queries.BankStatementReportURLs> BankStatementReconciliationReportURLs(
            [Service] ReportsService service,
            long glAccountId,
            long bankStatementId
        )
        {
            // The stored report is looked up once. Both URLs are built from it with the same
            // glAccountId and bankStatementId query string and differ only in the format argument,
            // "pdf" or "screen".
            var report = await service.GetByCramIdAsync("4-50");
            return new Queries.BankStatementReportURLs
            {
                pdf = ReportQueryHelpers.FormatReportURL(report, $"glAccountId={glAccountId}&bankStatementId={bankStatementId}", "pdf"),
                screen = ReportQueryHelpers.FormatReportURL(report, $"glAccountId={glAccountId}&bankStatementId={bankStatementId}", "screen")
            };
        }
    }
}
