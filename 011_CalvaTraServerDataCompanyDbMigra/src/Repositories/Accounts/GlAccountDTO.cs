namespace CalvaTra.Server.Data.Repositories.Accounts
{
    /// <summary>
    /// A GL account as the bank statement reconciliation shows it.
    /// </summary>
    public class GlAccountDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string BankAccountId { get; set; }
    }
}
