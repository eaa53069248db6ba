/*
 * Uses the code "!(", which is the "(" code with a leading "!". Id has no CramField, so positions
 * start at 0 with Amount.
 */
namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("!(")]
    public class BankReconciliationPosted
    {
        public string Id { get; set; }
        [CramField(0)]
        public decimal? Amount { get; set; }
        [CramField(1)]
        public string Code { get; set; }
    }
}
