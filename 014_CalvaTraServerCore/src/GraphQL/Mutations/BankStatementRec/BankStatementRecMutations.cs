/*
 * Exposes GraphQL mutations that create, update and delete bank statements, and that link ledger
 * bank transactions to a statement or mark them internal. Each resolver opens its own company
 * database context from the injected factory, applies changes to the tracked entities and saves
 * them once. After saving, it reads the result back through the query side (BankStatementRec
 * queries or BankStatementReconciliationService), so callers get the query models rather than the
 * raw entities. Adding a statement checks that its start balance matches the latest existing
 * statement's end balance for the same GL account.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.Server.Core.GraphQL.Mutations.BankStatementRec.Inputs;
using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec;
using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models;
using CalvaTra.Server.Core.Services.StatementReconciliation;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using LedgerTransaction = CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models.LedgerTransaction;

namespace CalvaTra.Server.Core.GraphQL.Mutations.BankStatementRec
{
    /// <summary>
    /// Merges these resolvers into the root Mutations type, so they appear as fields on it.
    /// </summary>
    [ExtendObjectType(typeof(Mutations))]
    public class BankStatementRecMutations
    {
        /// <summary>
        /// Builds the entity from the input, checks balance continuity, then inserts the statement
        /// and returns it as the query model.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationAdd")]
        public async Task<Queries.BankStatementRec.Models.BankStatement> BankStatementAdd(BankStatementInput input,
                                                        [Service] IDbContextFactory<global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext> contextFactory,
                                                        [Service] Queries.BankStatementRec.BankStatementRec queries)
        {
            global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext context = contextFactory.CreateDbContext();
            DataModels.Ledgers.BankStatement statement = new DataModels.Ledgers.BankStatement()
            {
                Credits = input.Credits,
                Date = input.Date,
                Debits = input.Debits,
                EndBalance = input.EndBalance,
                GlAccountId = input.GlAccountId,
                StartBalance = input.StartBalance
            };

            // Only the statement with the latest Date on the same GL account is compared, so an
            // account's first statement is accepted with any start balance.
            var lastStatement = await context.BankStatements.Where(s => s.GlAccountId == input.GlAccountId).OrderByDescending(s => s.Date).FirstOrDefaultAsync();
            if (lastStatement != null && input.StartBalance != lastStatement.EndBalance)
            {
                // For example, a previous end balance of 1250.00 with a new start balance of
                // 1200.00 fails here, before anything is added or saved.
                throw new ApplicationException($"Previous statement ending balance: {lastStatement.EndBalance} does not equal this statement's starting balance: {input.StartBalance}");
            }

            context.BankStatements.Add(statement);
            await context.SaveChangesAsync();

            // The entity's Id is filled in by SaveChangesAsync, which lets the new row be found
            // through the query projection.
            return await queries.BankStatements(contextFactory).FirstOrDefaultAsync(s => s.Id == statement.Id);
        }

        /// <summary>
        /// Assigns or clears the statement on one ledger bank transaction, identified by ledger,
        /// ledger type and id together.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationUpdate")]
        public async Task<LedgerTransaction> BankStatementSetTransactionReturned(BankStatementSetTransactionReturnedInput input,
                                                                                    [Service] IDbContextFactory<global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext> contextFactory,
                                                                                    [Service] BankStatementReconciliationService reconciliationService)
        {
            global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext context = contextFactory.CreateDbContext();

            LedgerBankTransaction transaction = await context.LedgerBankTransactions.Where(t => t.Ledger == input.Ledger && t.LedgerType == input.LedgerType && t.Id == input.Id).FirstOrDefaultAsync();
            transaction.BankStatementId = input.BankStatementId;
            // When the transaction is taken off a statement, its internal flag is also reset, so
            // an unassigned transaction is not left marked internal.
            if (input.BankStatementId == null)
            {
                transaction.IsInternal = false;
            }
            await context.SaveChangesAsync();

            // Reads the same transaction back through the reconciliation service, so the caller
            // gets that service's view of it.
            return await reconciliationService.GetLedgerBankTransactions().Where(t => t.LedgerType == transaction.LedgerType && t.Ledger == transaction.Ledger && t.Id == transaction.Id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Unlike BankStatementSetTransactionReturned, this sets the internal flag from the input
        /// even when BankStatementId is null.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationUpdate")]
        public async Task<LedgerTransaction> BankStatementSetTransactionInternal(BankStatementSetTransactionInternalInput input,
                                                                                    [Service] IDbContextFactory<global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext> contextFactory,
                                                                                    [Service] BankStatementReconciliationService reconciliationService)
        {
            global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext context = contextFactory.CreateDbContext();

            LedgerBankTransaction transaction = await context.LedgerBankTransactions.Where(t => t.Ledger == input.Ledger && t.LedgerType == input.LedgerType && t.Id == input.Id).FirstOrDefaultAsync();
            transaction.BankStatementId = input.BankStatementId;
            transaction.IsInternal = input.isInternal;
            await context.SaveChangesAsync();

            return await reconciliationService.GetLedgerBankTransactions().Where(t => t.LedgerType == transaction.LedgerType && t.Ledger == transaction.Ledger && t.Id == transaction.Id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the number of entries written by SaveChangesAsync, which counts the removed
        /// statement and any transactions changed along with it.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationDelete")]
        public async Task<int> BankStatementDelete(long bankStatementId,
                                                    [Service] IDbContextFactory<global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext> contextFactory)
        {
            global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext context = contextFactory.CreateDbContext();

            // Transactions are loaded with Include so that the flag reset on the next line has
            // entities to change.
            DataModels.Ledgers.BankStatement statement = await context.BankStatements.Include(t => t.Transactions).Where(t => t.Id == bankStatementId).FirstOrDefaultAsync();
            // Internal flags are cleared before removal, so transactions that belonged to the
            // deleted statement stop counting as internal.
            statement.Transactions.Where(t => t.IsInternal).ToList().ForEach(t => t.IsInternal = false);
            context.Remove(statement);

            return await context.SaveChangesAsync();
        }

        /// <summary>
        /// Overwrites every editable field of an existing statement, including its GL account, and
        /// does not repeat the start-balance check done in BankStatementAdd.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationUpdate")]
        public async Task<Queries.BankStatementRec.Models.BankStatement> BankStatementUpdate(BankStatementUpdateInput input,
                                                                [Service] IDbContextFactory<global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext> contextFactory,
                                                                [Service] Queries.BankStatementRec.BankStatementRec queries)
        {
            global::CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext context = contextFactory.CreateDbContext();

            // FirstAsync throws if no statement has the given Id, so nothing is saved in that
            // case.
            DataModels.Ledgers.BankStatement statement = await context.BankStatements.FirstAsync(s => s.Id == input.Id);
            statement.Credits = input.Credits;
            statement.Date = input.Date;
            statement.Debits = input.Debits;
            statement.EndBalance = input.EndBalance;
            statement.GlAccountId = input.GlAccountId;
            statement.StartBalance = input.StartBalance;

            await context.SaveChangesAsync();

            // Reads the updated statement back through the same query that BankStatementAdd uses,
            // so both mutations return the same shape.
            return await queries.BankStatements(contextFactory).FirstOrDefaultAsync(s => s.Id == statement.Id);
        }
    }
}
