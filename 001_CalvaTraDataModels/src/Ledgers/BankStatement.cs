/*
 * Describes a statement for one GlAccount and has no Cram attributes. GlAccountId holds the key
 * and GlAccount the related object. Transactions lists LedgerBankTransaction rows, each of which
 * points back through its nullable BankStatementId.
 */
using CalvaTra.DataModels.Accounts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels.Ledgers
{
    public class BankStatement
    {
        [Required]
        public long Id { get; set; }
        [Required]
        public long GlAccountId { get; set; }
        public GlAccount GlAccount { get; set; }
        public DateTime Date { get; set; }
        public decimal StartBalance { get; set; }
        public decimal EndBalance { get; set; }
        public decimal Debits { get; set; }
        public decimal Credits { get; set; }
        public IEnumerable<LedgerBankTransaction> Transactions { get; set; }
    }
}
