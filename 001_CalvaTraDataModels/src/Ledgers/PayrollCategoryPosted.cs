/*
 * Stores per-category totals under "!K", the "K" code with a leading "!", keyed by a string Id
 * with no position. Amounts, hours-units-wage and payments each follow the same five-slot shape:
 * month to date, three prior months, then year to date. These occupy positions 1-5, 6-10 and
 * 11-15, with Date at 0 and PaymentCheckPtrs at 16.
 */
using System;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("!K")]
    public class PayrollCategoryPosted
    {
        public string Id { get; set; }
        [CramField(0)]
        public DateTime? Date { get; set; }
        /// <summary>
        /// The fifteen figures are non-nullable decimals, so an unset one reads as 0; Date alone is
        /// nullable.
        /// </summary>
        [CramField(1)]
        public decimal MtdAmount { get; set; }
        [CramField(2)]
        public decimal Prior1MonthAmt { get; set; }
        [CramField(3)]
        public decimal Prior2MonthAmt { get; set; }
        [CramField(4)]
        public decimal Prior3MonthAmt { get; set; }
        [CramField(5)]
        public decimal YtdAmount { get; set; }
        [CramField(6)]
        public decimal MtdHoursUnitsWage { get; set; }
        [CramField(7)]
        public decimal Prior1MonthHoursUnitsWage { get; set; }
        [CramField(8)]
        public decimal Prior2MonthHoursUnitsWage { get; set; }
        [CramField(9)]
        public decimal Prior3MonthHoursUnitsWage { get; set; }
        [CramField(10)]
        public decimal YtdHoursUnitsWage { get; set; }
        [CramField(11)]
        public decimal MtdPayments { get; set; }
        [CramField(12)]
        public decimal Prior1MonthPayments { get; set; }
        [CramField(13)]
        public decimal Prior2MonthPayments { get; set; }
        [CramField(14)]
        public decimal Prior3MonthPayments { get; set; }
        [CramField(15)]
        public decimal YtdPayments { get; set; }
        [CramField(16)]
        public string PaymentCheckPtrs { get; set; }
    }
}
