/*
 * Maps a payroll category header under code "K", with PayrollCategoryDetail as its detail type.
 * The header has a string Id and positions 0 through 15, and the detail rows continue at 16
 * through 18.
 */
using CalvaTra.DataModels.Accounts;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("K", Detail = typeof(PayrollCategoryDetail))]
    public class PayrollCategory
    {
        [CramField(0)]
        public string Id { get; set; }
        [CramField(1)]
        public string Description { get; set; }
        [CramField(2)]
        public string CheckStubDescription { get; set; }
        [CramField(3, ForeignTable = typeof(GlAccount))]
        public long GlAccountId { get; set; }
        /// <summary>
        /// The string fields at positions 4 to 7 and 10 are marked with ForeignTable
        /// PayrollCategory, the class's own type, unlike GlAccountId, which refers to GlAccount.
        /// </summary>
        [CramField(4, ForeignTable = typeof(PayrollCategory))]
        public string PostLocationForHoursUnitWage { get; set; }
        [CramField(5, ForeignTable = typeof(PayrollCategory))]
        public string PostLocationForAmount { get; set; }
        [CramField(6, ForeignTable = typeof(PayrollCategory))]
        public string PostLocationForDeductHoursUnitWage { get; set; }
        [CramField(7, ForeignTable = typeof(PayrollCategory))]
        public string PostLocationforDateAndAmount { get; set; }
        [CramField(8)]
        public string LaborType { get; set; }
        [CramField(9)]
        public string Remark { get; set; }
        [CramField(10, ForeignTable = typeof(PayrollCategory))]
        public string CalculationRoutineNumber { get; set; }
        /// <summary>
        /// EstimatedCostPerUnit is a string, while the tax credit, burden and dependent figures
        /// after it are decimals that read 0 when unset.
        /// </summary>
        [CramField(11)]
        public string EstimatedCostPerUnit { get; set; }
        [CramField(12)]
        public decimal StateTaxCredit { get; set; }
        [CramField(13)]
        public decimal LaborBurdenPerHour { get; set; }
        [CramField(14)]
        public decimal LaborBurdenPercentOfWage { get; set; }
        [CramField(15)]
        public decimal DependentAmount { get; set; }
    }

    public class PayrollCategoryDetail
    {
        /// <summary>
        /// Id is a string like the header Id. It and LineNum have no position.
        /// </summary>
        public string Id { get; set; }
        public long LineNum { get; set; }
        [CramField(16)]
        public decimal RatePercent { get; set; }
        [CramField(17)]
        public decimal OverAmount { get; set; }
        [CramField(18)]
        public decimal TaxAmount { get; set; }
    }
}
