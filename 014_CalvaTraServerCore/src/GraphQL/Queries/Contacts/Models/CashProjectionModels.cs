using System;
using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Models
{
    /// <summary>A customer's open invoices, by period of days until they fall due.</summary>
    public class CashProjectionCustomer
    {
        public string CustomerId { get; set; }
        public string Name { get; set; }
        public decimal? TotalPrepayAmount { get; set; }
        public decimal? TotalDue { get; set; }
        public IEnumerable<CashProjectionCustomerInvoicePeriod> Periods { get; set; }
    }

    /// <summary>A period of days until due (period 0: due now or overdue) with its open invoices.</summary>
    public class CashProjectionCustomerInvoicePeriod
    {
        public int? Period { get; set; }
        public int? MinDays { get; set; }
        public int? MaxDays { get; set; }
        public IEnumerable<CashProjectionCustomerInvoice> OpenInvoices { get; set; }
    }

    /// <summary>An open invoice with what is paid and what is left.</summary>
    public class CashProjectionCustomerInvoice
    {
        public long? InvoiceId { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public decimal? TotalInvoice { get; set; }
        public decimal? Paid { get; set; }
        public decimal? Balance { get; set; }
    }
}
