/*
 * Records one logged error under table code "011". It holds a long Id, a Date, a numeric UserId,
 * and seventeen message strings at positions 3 through 19.
 */
using System;

namespace CalvaTra.DataModels.Logging
{
    [CramTable("011")]
    public class ErrorLog
    {
        [CramField(0)]
        public long Id { get; set; }
        /// <summary>
        /// Date is a plain DateTime, unlike the nullable dates in the ledger models, so an unset
        /// value is DateTime.MinValue rather than null.
        /// </summary>
        [CramField(1)]
        public DateTime Date { get; set; }
        [CramField(2)]
        public int UserId { get; set; }
        /// <summary>
        /// Message1 through Message17 sit in numeric order, so message N is at position N plus 2.
        /// For example, Message10 is at 12 and Message17 at 19.
        /// </summary>
        [CramField(3)]
        public string Message1 { get; set; }
        [CramField(4)]
        public string Message2 { get; set; }
        [CramField(5)]
        public string Message3 { get; set; }
        [CramField(6)]
        public string Message4 { get; set; }
        [CramField(7)]
        public string Message5 { get; set; }
        [CramField(8)]
        public string Message6 { get; set; }
        [CramField(9)]
        public string Message7 { get; set; }
        [CramField(10)]
        public string Message8 { get; set; }
        [CramField(11)]
        public string Message9 { get; set; }
        [CramField(12)]
        public string Message10 { get; set; }
        [CramField(13)]
        public string Message11 { get; set; }
        [CramField(14)]
        public string Message12 { get; set; }
        [CramField(15)]
        public string Message13 { get; set; }
        [CramField(16)]
        public string Message14 { get; set; }
        [CramField(17)]
        public string Message15 { get; set; }
        [CramField(18)]
        public string Message16 { get; set; }
        [CramField(19)]
        public string Message17 { get; set; }
    }
}
