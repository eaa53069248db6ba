/*
 * Models one invoice line: item, quantities, unit, prices, amount, cost and GL account at
 * CramField indexes 30 to 41, following Invoice's 0 to 29.
 */
using Newtonsoft.Json;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Accounts;
using HotChocolate;

namespace CalvaTra.DataModels.Invoices
{
    public class InvoiceDetail
    {
        /// <summary>
        /// Id and LineNum carry no CramField index.
        /// </summary>
        public long Id { get; set; }

        public long LineNum { get; set; }

        [CramField(30, ForeignTable = typeof(Item))]
        public string ItemId { get; set; }

        // Sell Quantity
        [CramField(31)]
        public decimal SellQuantity { get; set; }

        [CramField(32)]
        public decimal OrderedQuantity { get; set; }

        [CramField(33)]
        public string Unit { get; set; }

        [CramField(34)]
        public decimal ListPrice { get; set; }

        [CramField(35)]
        public decimal SellPrice { get; set; }

        [CramField(36)]
        public decimal Amount { get; set; }

        [CramField(37)]
        public decimal Cost { get; set; }

        /// <summary>
        /// A long id tagged with GlAccount as its foreign table.
        /// </summary>
        [CramField(38, ForeignTable = typeof(GlAccount))]
        public long GlAccountId { get; set; }

        /// <summary>
        /// Still tagged with a CramField index, but hidden from GraphQL.
        /// </summary>
        [GraphQLIgnore]
        [CramField(39)]
        public string TaxableAndWeight { get; set; }

        [CramField(40)]
        public string QuotePricing { get; set; }

        [CramField(41)]
        public string JobClassIdAndSerialNumbers { get; set; }

        /// <summary>
        /// The back-reference to the invoice is hidden from GraphQL, while Item stays visible.
        /// </summary>
        [GraphQLIgnore]
        public Invoice Invoice { get; set; }
        public Item Item { get; set; }
    }
}
