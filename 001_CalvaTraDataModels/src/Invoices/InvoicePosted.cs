/*
 * Maps posted-invoice entries to table "!R", with CramField indexes restarting at 0 and an Id that
 * carries none.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalvaTra.DataModels.Invoices
{
    [CramTable("!R")]
    public class InvoicePosted
    {

        public long Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        [CramField(1)]
        public string DiscountEarned { get; set; }

        /// <summary>
        /// Amounts are non-nullable decimals, so unset values read as 0; Date is nullable.
        /// </summary>
        [CramField(2)]
        public decimal PaymentAmt { get; set; }

        /// <summary>
        /// The Ptr fields are plain strings; nothing here resolves them.
        /// </summary>
        [CramField(3)]
        public string DepositPtr { get; set; }

        [CramField(4)]
        public string BilledMaterialPtr { get; set; }

        [CramField(5)]
        public string BilledApPtr { get; set; }

        [CramField(6)]
        public string ShippingPtr { get; set; }

        [CramField(7)]
        public decimal DiscountApplied { get; set; }

        [CramField(8)]
        public string InvoicePtr { get; set; }

    }
}
