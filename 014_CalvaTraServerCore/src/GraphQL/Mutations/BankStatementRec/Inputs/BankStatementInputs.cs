/*
 * Inputs for bank statement reconciliation. A statement carries its date, balances, totals and GL
 * account, and the update form adds the statement's Id. A transaction is named by ledger, ledger
 * type and id, may be tied to a statement, and may be flagged internal.
 */
using System;

namespace CalvaTra.Server.Core.GraphQL.Mutations.BankStatementRec.Inputs
{
    public class BankStatementInput
    {
        public decimal Credits { get; set; }
        public DateTime Date { get; set; }
        public decimal Debits { get; set; }
        public decimal EndBalance { get; set; }
        public long GlAccountId { get; set; }
        public decimal StartBalance { get; set; }
    }

    public class BankStatementUpdateInput : BankStatementInput
    {
        public long Id { get; set; }
    }

    public class BankStatementSetTransactionReturnedInput
    {
        public int Ledger { get; set; }
        public string LedgerType { get; set; }
        public decimal Id { get; set; }
        public long? BankStatementId { get; set; }
    }

    public class BankStatementSetTransactionInternalInput : BankStatementSetTransactionReturnedInput
    {
        public bool isInternal { get; set; }
    }
}
