/*
 * A dated span for an Invoice keyed by long, with an optional Item reached through
 * InvoiceDetailId.
 */
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels
{
  public class InvoiceDate : BaseDateModel<Invoice, long>
  {
    public Item InvoiceDetail { get; set; }
    public string InvoiceDetailId { get; set; }
  }
}
