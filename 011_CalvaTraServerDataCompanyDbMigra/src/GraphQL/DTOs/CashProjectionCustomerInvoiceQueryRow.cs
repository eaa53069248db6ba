using System;

namespace CalvaTra.Server.Data.GraphQL.DTOs
{
    /// <summary>A row of the cash projection query: one open invoice of a customer in one period (invoice columns are null for empty periods).</summary>
    public class CashProjectionCustomerInvoiceQueryRow
    {
        public string CustomerId { get; set; }
        public string Name { get; set; }
        public decimal? TotalInvoiceBalance { get; set; }
        public decimal? TotalPrepayAmount { get; set; }
        public decimal? TotalDue { get; set; }
        public int? Period { get; set; }
        public int? MinDays { get; set; }
        public int? MaxDays { get; set; }
        public long? InvoiceId { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public decimal? TotalInvoice { get; set; }
        public decimal? Paid { get; set; }
        public decimal? Balance { get; set; }
    }
}
