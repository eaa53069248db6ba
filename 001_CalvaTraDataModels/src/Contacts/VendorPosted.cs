/*
 * Per-vendor totals and link strings mapped to table "!V", with a String Id that carries no
 * CramField index. Indexes 1 to 15 hold purchase, payment, discount, purchase-order and
 * shipping-ticket amounts in groups of three: month-to-date, prior month, and a year figure.
 * Indexes 16 to 21 are named only by their index, 22 and 23 hold balances, and 24 to 38 hold
 * strings whose names end in Ptrs or Ptr.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable("!V")]
    public class VendorPosted
    {
        public String Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Amounts here are non-nullable Decimal, so an unset amount reads as 0 rather than as
        /// missing, unlike the nullable Balance in SystemSetupPosted.
        /// </summary>
        [CramField(1)]
        public Decimal MtdBought { get; set; }

        [CramField(2)]
        public Decimal PriorMonthBought { get; set; }

        /// <summary>
        /// Only the bought and purchase-order groups end in a Ytd slot. The paid, discount and
        /// shipping-ticket groups name their third slot PriorYtd.
        /// </summary>
        [CramField(3)]
        public Decimal YtdBought { get; set; }

        [CramField(4)]
        public Decimal MtdPaid { get; set; }

        [CramField(5)]
        public Decimal PriorMonthPaid { get; set; }

        [CramField(6)]
        public Decimal PriorYtdPaid { get; set; }

        [CramField(7)]
        public Decimal MtdDiscountsTaken { get; set; }

        [CramField(8)]
        public Decimal PriorMonthDiscountsTaken { get; set; }

        [CramField(9)]
        public Decimal PriorYtdDiscountsTaken { get; set; }

        [CramField(10)]
        public Decimal MtDonPurchaseorder { get; set; }

        [CramField(11)]
        public Decimal PriorMonthonPurchasedorder { get; set; }

        [CramField(12)]
        public Decimal YtDonPurchaseorder { get; set; }

        [CramField(13)]
        public Decimal MtdShippingTicketsNotInvoiced { get; set; }

        [CramField(14)]
        public Decimal PriorMonthShippingTicketsNotInvoiced { get; set; }

        [CramField(15)]
        public Decimal PriorYtdShippingTicketsNotInvoiced { get; set; }

        [CramField(16)]
        public Decimal Field16 { get; set; }

        [CramField(17)]
        public Decimal Field17 { get; set; }

        [CramField(18)]
        public Decimal Field18 { get; set; }

        [CramField(19)]
        public Decimal Field19 { get; set; }

        [CramField(20)]
        public Decimal Field20 { get; set; }

        [CramField(21)]
        public Decimal Field21 { get; set; }

        [CramField(22)]
        public Decimal CurrentAmountOwed { get; set; }

        [CramField(23)]
        public Decimal BeginningofYearBalance { get; set; }

        /// <summary>
        /// The pointer fields are plain strings, and nothing in this class parses them or checks
        /// their contents.
        /// </summary>
        [CramField(24)]
        public String PoPtrs { get; set; }

        [CramField(25)]
        public String ShippingTicketPtrs { get; set; }

        [CramField(26)]
        public String OpenInvoicePtrs { get; set; }

        [CramField(27)]
        public String PaidInvoicePtrs { get; set; }

        [CramField(28)]
        public String ComputerEntriesPtrs { get; set; }

        [CramField(29)]
        public String AdjustmentEntryPtrs { get; set; }

        [CramField(30)]
        public String CheckBook1Ptrs { get; set; }

        [CramField(31)]
        public String CheckBook2Ptrs { get; set; }

        [CramField(32)]
        public String CheckBook3Ptrs { get; set; }

        [CramField(33)]
        public String CheckBook4Ptrs { get; set; }

        [CramField(34)]
        public String CheckBook5Ptrs { get; set; }

        [CramField(35)]
        public String SpecialUsePtr0 { get; set; }

        [CramField(36)]
        public String TelephoneLogPtr { get; set; }

        [CramField(37)]
        public String SpecialUsePtr1 { get; set; }

        [CramField(38)]
        public String SpecialUsePtr2 { get; set; }
    }
}
