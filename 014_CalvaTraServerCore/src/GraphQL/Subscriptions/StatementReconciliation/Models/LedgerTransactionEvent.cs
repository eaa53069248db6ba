using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models;

namespace CalvaTra.Server.Core.GraphQL.Subscriptions.StatementReconciliation.Models
{
    /// <summary>A bank ledger transaction of a company that was added, changed or deleted ("Event").</summary>
    public class LedgerTransactionEvent
    {
        public string CompanyId { get; set; }
        public LedgerTransaction Transaction { get; set; }
        public string Event { get; set; }
    }
}
