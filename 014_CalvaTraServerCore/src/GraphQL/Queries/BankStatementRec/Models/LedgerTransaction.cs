/*
 * Represents one ledger entry on a bank GL account, shaped for the reconciliation queries. It is
 * built either from an outstanding-transaction report row or from a bank transaction record, and
 * both constructors fill the same properties. Returned holds the date of the statement the entry
 * was matched to, or null if it has none.
 */
using System;
using System.Linq;
using CalvaTra.Server.Data.GraphQL.DTOs;
using CalvaTra.DataModels.Ledgers;
using HotChocolate;

namespace CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models
{
    [GraphQLDescription("Ledger transaction for a bank account.")]
    public class LedgerTransaction
    {
        private string _name = string.Empty;

        public LedgerTransaction() { }

        public LedgerTransaction(OutstandingTransactionReportItem item)
        {
            BankGlAccountId = item.BankGlAccountId;
            BankStatementId = item.StatementId;
            ContactId = item.ContactId;
            Credit = item.Credit;
            Date = item.Date;
            Debit = item.Debit;
            Id = item.Id;
            IsInternal = item.IsInternal;
            Ledger = item.Ledger;
            LedgerType = item.LedgerType;
            Name = item.ContactName;
            ReferenceNumber = item.ReferenceNumber;
            Returned = item.StatementDate;
        }

        public LedgerTransaction(LedgerBankTransaction transaction)
        {
            BankGlAccountId = transaction.GlAccountId;
            BankStatementId = transaction.BankStatementId;
            ContactId = transaction.VendorId + transaction.EmployeeId;
            // Each side is chosen on its own: PaycheckAmount is checked first, then Amount. A
            // positive value becomes Credit and a negative one is negated into Debit, so Amount
            // -45.00 with PaycheckAmount 0 gives Debit 45.00 and Credit 0.00.
            Credit = transaction.PaycheckAmount > 0 ? transaction.PaycheckAmount : transaction.Amount > 0 ? transaction.Amount : 0.00m;
            Date = transaction.Date;
            Debit = transaction.PaycheckAmount < 0 ? transaction.PaycheckAmount * -1 : transaction.Amount < 0 ? transaction.Amount * -1 : 0.00m;
            Id = transaction.Id;
            IsInternal = transaction.IsInternal;
            Ledger = transaction.Ledger;
            LedgerType = transaction.LedgerType;
            ReferenceNumber = transaction.ReferenceNumber;
            // Null when no statement is attached to the transaction.
            Returned = transaction.BankStatement?.Date;
        }

        public long BankGlAccountId { get; set; }
        public long? BankStatementId { get; set; }
        public string ContactId { get; set; } = string.Empty;
        public decimal? Credit { get; set; }
        public DateTime Date { get; set; }
        public decimal? Debit { get; set; }
        public decimal Id { get; set; }
        public bool IsInternal { get; set; }
        public int Ledger { get; set; }
        public string LedgerType { get; set; } = "L";
        /// <summary>
        /// Splits on commas, reverses the parts and joins them with spaces, so "Smith, John"
        /// becomes " John Smith" and then "John Smith" after Trim. Null becomes empty, and Replace
        /// makes one pass over double spaces, so a run of four spaces becomes two.
        /// </summary>
        public string Name { get => _name; set => _name = value == null ? string.Empty : string.Join(' ', value.Split(",").Reverse()).Trim().Replace("  ", " "); }
        public string ReferenceNumber { get; set; } = string.Empty;
        public DateTime? Returned { get; set; }
    }
}
