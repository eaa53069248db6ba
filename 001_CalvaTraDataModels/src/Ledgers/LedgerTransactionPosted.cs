/*
 * Code "!L" is "L" with a leading "!". Id is unpositioned, DateCheckReturned is nullable at 0, and
 * OutstandingId is a long at 1.
 */
using System;

namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("!L")]
    public class LedgerTransactionPosted
    {
        public long Id { get; set; }
        [CramField(0)]
        public DateTime? DateCheckReturned { get; set; }
        [CramField(1)]
        public long OutstandingId { get; set; }
    }
}
