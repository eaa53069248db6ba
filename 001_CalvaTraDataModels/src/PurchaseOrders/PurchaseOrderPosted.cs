/*
 * Holds posting data under "!O", keyed by a long Id with no position. Four strings named as
 * pointers cover shipping ticket, AP invoice, customer order and customer invoice. TotalInvoiced,
 * at position 2, is the only number.
 */
namespace CalvaTra.DataModels.PurchaseOrders
{
    [CramTable("!O")]
    public class PurchaseOrderPosted
    {
        public long Id { get; set; }
        [CramField(0)]
        public string ShippingTicketPtr { get; set; }
        [CramField(1)]
        public string ApInvoicePtr { get; set; }
        [CramField(2)]
        public decimal TotalInvoiced { get; set; }
        [CramField(3)]
        public string CustomerOrderPtr { get; set; }
        [CramField(4)]
        public string CustomerInvoicePtr { get; set; }
    }
}
