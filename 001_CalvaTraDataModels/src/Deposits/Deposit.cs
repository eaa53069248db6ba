using System;

namespace CalvaTra.DataModels.Deposits
{
    /// <summary>
    /// A customer payment (legacy table "D", table deposit); its applications are DepositDetail
    /// lines. TenderedDetails is field 4, the json the legacy server writes (pay_type_id,
    /// operator, transaction_id, ...).
    /// </summary>
    [CramTable("D", Detail = typeof(DepositDetail))]
    public class Deposit
    {
        [CramField(0)]
        public long Id { get; set; }

        public string CustomerId { get; set; }

        public DateTime? Date { get; set; }

        [CramField(4)]
        public string TenderedDetails { get; set; }

        public decimal AmountNotApplied { get; set; }
    }
}
