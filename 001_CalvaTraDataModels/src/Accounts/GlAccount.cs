
/*
 * Describes one GL account record for the Cram mapping. The class is tagged with table "G", and
 * each mapped property gets a CramField position from 0 to 18. Id is a long and every other mapped
 * field is a string.
 */
namespace CalvaTra.DataModels.Accounts
{
    [CramTable("G")]
    public class GlAccount
    {
        [CramField(0)]
        public long Id { get; set; }

        [CramField(1)]
        public string Name { get; set; }

        [CramField(2)]
        public string Statement1Type { get; set; }

        [CramField(3)]
        public string EnterRemark { get; set; }

        [CramField(4)]
        public string Type1099 { get; set; }

        [CramField(5)]
        public string JobCostType { get; set; }

        [CramField(6)]
        public string AlternateGl { get; set; }

        [CramField(7)]
        public string Note { get; set; }

        [CramField(8)]
        public string Statement2Type { get; set; }

        [CramField(9)]
        public string Statement3Type { get; set; }

        [CramField(10)]
        public string UseTaxItemId { get; set; }

        [CramField(11)]
        public string Department { get; set; }

        [CramField(12)]
        public string AccountType { get; set; }

        [CramField(13)]
        public string ScheduleCTaxLine { get; set; }

        [CramField(14)]
        public string ScheduleFTaxLine { get; set; }

        [CramField(15)]
        public string TaxLine1065 { get; set; }

        [CramField(16)]
        public string TaxLine1120 { get; set; }

        [CramField(17)]
        public string CashFlowType { get; set; }

        [CramField(18)]
        public string Available1 { get; set; }

        /// <summary>
        /// BankAccessToken and BankAccountId carry no CramField position, so unlike the properties
        /// above they have no slot in the numbered layout. A new mapped field would take the next
        /// free index, 19.
        /// </summary>
        public string BankAccessToken { get; set; }

        public string BankAccountId { get; set; }
    }
}
