/*
 * Describes a bank-side transaction with no Cram attributes. It carries both GlAccountId and the
 * GlAccount object, plus a nullable BankStatementId with its BankStatement, so a transaction that
 * belongs to no statement keeps a null id.
 */
using System;
using CalvaTra.DataModels.Accounts;

namespace CalvaTra.DataModels.Ledgers
{
    public class LedgerBankTransaction
    {
        public int Ledger { get; set; }
        public decimal Id { get; set; }
        public DateTime Date { get; set; }
        public string VendorId { get; set; }
        public long GlAccountId { get; set; }
        public GlAccount GlAccount { get; set; }
        public decimal Amount { get; set; }
        public long? BankStatementId { get; set; }
        public BankStatement BankStatement { get; set; }
        public string LedgerType { get; set; }
        public string EmployeeId { get; set; }
        public decimal PaycheckAmount { get; set; }
        public bool IsInternal { get; set; }
        public string ReferenceNumber { get; set; }
    }
}
