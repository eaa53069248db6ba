namespace CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models
{
    /// <summary>A GL account that bank statements can be reconciled against.</summary>
    public class BankStatementAccount
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
