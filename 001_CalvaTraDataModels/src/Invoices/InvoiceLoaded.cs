/*
 * Pairs a long invoice id with the LoadedById that loaded it.
 */
namespace CalvaTra.DataModels.Invoices
{
    public class InvoiceLoaded : BaseModel
    {
        public long InvoiceId { get; set; }
        public string LoadedById { get; set; }
    }
}
