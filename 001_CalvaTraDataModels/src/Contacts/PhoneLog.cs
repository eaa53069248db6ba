/*
 * Records a phone log entry as CramField indices 0 to 20 under CramTable. CallTime, LineNumber,
 * SqlRecId, CallLength and Extension are non-nullable longs that default to 0. CallDate is a
 * nullable date, and every other field is a nullable string.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable("030")]
    public class PhoneLog
    {
        /// <summary>
        /// The CramField attribute above #nullable enable still applies to Id.
        /// </summary>
        [CramField(0)]
        #nullable enable
        public string? Id { get; set; }

        [CramField(1)]
        public long CallTime { get; set; }

        [CramField(2)]
        public long LineNumber { get; set; }

        [CramField(3)]
        public long SqlRecId { get; set; }

        [CramField(4)]
        public long CallLength { get; set; }

        [CramField(5)]
        public string? TransactionType { get; set; }

        [CramField(6)]
        public DateTime? CallDate { get; set; }

        [CramField(7)]
        public string? Operator { get; set; }

        [CramField(8)]
        public string? TableId { get; set; }

        /// <summary>
        /// TableId and RecordId carry no ForeignTable, so no target type is fixed for them.
        /// </summary>
        [CramField(9)]
        public string? RecordId { get; set; }

        [CramField(10)]
        public string? Notes { get; set; }

        [CramField(11)]
        public string? BillCode { get; set; }

        [CramField(12)]
        public string? IncidenceLink { get; set; }

        [CramField(13)]
        public string? CallerName { get; set; }

        [CramField(14)]
        public long Extension { get; set; }

        [CramField(15)]
        public string? CallerId { get; set; }

        [CramField(16)]
        public string? Channel { get; set; }

        [CramField(17)]
        public string? EnteredBy { get; set; }

        [CramField(18)]
        public string? UpdatedBy { get; set; }

        [CramField(19)]
        public string? OriginalId { get; set; }

        [CramField(20)]
        public string? FirstCallSegment { get; set; }
        #nullable restore
    }
}
