/*
 * Line rows attached to Employee through its Detail argument; Id and LineNum are unindexed, and
 * the indexed fields continue Employee's numbering at 80 to 82.
 */
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.DataModels.Contacts
{
    public class EmployeeDetail
    {
        public string Id { get; set; }
        public long LineNum { get; set; }
        
        [CramField(80, ForeignTable = typeof(PayrollCategory))]
        public string DeductionEarningId { get; set; }
        
        [CramField(81)]
        public decimal AmountOfEarningDeduction { get; set; }
        
        [CramField(82)]
        public string AdditionalInfoId { get; set; }
    }
}
