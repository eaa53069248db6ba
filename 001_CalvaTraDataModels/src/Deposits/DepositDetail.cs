namespace CalvaTra.DataModels.Deposits
{
    /// <summary>
    /// One application of a Deposit to an invoice. DiscountEarned 'o' marks an order deposit.
    /// </summary>
    public class DepositDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }

        public long InvoiceId { get; set; }

        public decimal PaymentApplied { get; set; }

        public decimal DiscountApplied { get; set; }

        public string DiscountEarned { get; set; }
    }
}
