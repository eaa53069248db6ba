namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// The posted totals of a customer (table customer_posted); Id is the customer's Id.
    /// </summary>
    [CramTable("!C")]
    public class CustomerPosted
    {
        public string Id { get; set; }

        public decimal Balance { get; set; }

        public decimal OrderDeposits { get; set; }

        public decimal NonInvoiceAmount { get; set; }
    }
}
