/*
 * Describes one message record as properties tagged with CramField indices 0 to 36 under
 * CramTable. Five fields declare a ForeignTable: the record id links to Customer, the zip code to
 * ZipCode, the salesperson and the message recipient to Salesperson, and the job number to Job.
 * Call, appointment and work times are kept as text, while the dates and the billing rate use
 * nullable DateTime and decimal.
 */
using System;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable(".")]
    public class MessageLog
    {
        /// <summary>
        /// The CramField attribute sits above #nullable enable but still applies to Id. Id is a
        /// long, so it defaults to 0 rather than null.
        /// </summary>
        [CramField(0)]
        #nullable enable
        public long Id { get; set; }

        [CramField(1)]
        public string? Name { get; set; }

        [CramField(2, ForeignTable = typeof(Customer))]
        public string? RecordId { get; set; }

        [CramField(3)]
        public string? StreetAddress { get; set; }

        [CramField(4, ForeignTable = typeof(ZipCode))]
        public string? ZipCodeId { get; set; }

        /// <summary>
        /// CallTime, the appointment start time and length, and the work start and end times are
        /// strings, so this class does not enforce their format.
        /// </summary>
        [CramField(5)]
        public string? CallTime { get; set; }

        [CramField(6)]
        public string? PONumber { get; set; }

        [CramField(7)]
        public string? Phone { get; set; }

        [CramField(8)]
        public string? ScreenOnWhichProblemOcurred { get; set; }

        [CramField(9)]
        public string? AppointmentStartTime { get; set; }

        [CramField(10)]
        public string? AppointmentEstimatedLength { get; set; }

        [CramField(11)]
        public DateTime? AppointmentStartDate { get; set; }

        [CramField(12)]
        public DateTime? Created { get; set; }

        [CramField(13)]
        public decimal? BillingRate { get; set; }

        [CramField(14)]
        public string? Message1 { get; set; }

        [CramField(15)]
        public string? Message2 { get; set; }

        [CramField(16)]
        public string? Message3 { get; set; }

        [CramField(17)]
        public string? ReasonForCall { get; set; }

        [CramField(18)]
        public string? ReasonForCallCont1 { get; set; }

        [CramField(19)]
        public string? ReasonForCallCont2 { get; set; }

        [CramField(20)]
        public string? ReasonForCallCont3 { get; set; }

        /// <summary>
        /// CallerTableId has no ForeignTable, so unlike RecordId it is not declared as a link.
        /// </summary>
        [CramField(21)]
        public string? CallerTableId { get; set; }

        [CramField(22, ForeignTable = typeof(Salesperson))]
        public string? SalesPersonId { get; set; }


        [CramField(23)]
        public string? MessageFrom { get; set; }

        /// <summary>
        /// MessageFor links to Salesperson like SalesPersonId, while MessageFrom at index 23 stays
        /// plain text.
        /// </summary>
        [CramField(24, ForeignTable = typeof(Salesperson))]
        public string? MessageFor { get; set; }

        /// <summary>
        /// JobNumber is declared as the link to Job even though it is typed as a string.
        /// </summary>
        [CramField(25, ForeignTable = typeof(Job))]
        public string? JobNumber { get; set; }

        [CramField(26)]
        public string? Finished { get; set; }

        [CramField(27)]
        public string? Status { get; set; }

        [CramField(28)]
        public string? Subject { get; set; }

        [CramField(29)]
        public string? Spare2 { get; set; }

        /// <summary>
        /// Billed and Closed are nullable dates, so null leaves them unset.
        /// </summary>
        [CramField(30)]
        public DateTime? Billed { get; set; }

        [CramField(31)]
        public string? WorkStartTime { get; set; }

        [CramField(32)]
        public string? WorkEndTime { get; set; }

        [CramField(33)]
        public string? BillDesc { get; set; }

        [CramField(34)]
        public string? CallResolution { get; set; }

        [CramField(35)]
        public string? Spare3 { get; set; }

        [CramField(36)]
        public DateTime? Closed { get; set; }
        #nullable restore
    }
}
