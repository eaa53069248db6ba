/*
 * Maps a paycheck header under code "P", with PaycheckDetail as its detail type. The header uses
 * positions 0 through 5 and the detail continues at 6 through 9. EmployeeId is marked with
 * ForeignTable Employee.
 */
using CalvaTra.DataModels.Contacts;
using System;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("P", Detail = typeof(PaycheckDetail))]
    public class Paycheck
    {
        [CramField(0)]
        public long Id { get; set; }
        [CramField(1)]
        public DateTime? PeriodEndingDate { get; set; }
        [CramField(2)]
        public DateTime? Date { get; set; }
        [CramField(3)]
        public string Type1 { get; set; }
        [CramField(4, ForeignTable = typeof(Employee))]
        public string EmployeeId { get; set; }
        [CramField(5)]
        public decimal CheckAmount { get; set; }
    }

    public class PaycheckDetail
    {
        /// <summary>
        /// Id is a long like the header Id, and neither Id nor LineNum has a position.
        /// HoursUnitsWage, Rate and Amount are separate decimals, and nothing here computes one
        /// from the others.
        /// </summary>
        public long Id { get; set; }
        public long LineNum { get; set; }
        [CramField(6, ForeignTable = typeof(PayrollCategory))]
        public string PayrollCategoryId { get; set; }
        [CramField(7)]
        public decimal HoursUnitsWage { get; set; }
        [CramField(8)]
        public decimal Rate { get; set; }
        [CramField(9)]
        public decimal Amount { get; set; }
    }
}
