using System.Collections.Generic;

namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// Represents a report entry in the shared resource table
    /// </summary>
    public class Report : BaseNamedModel {

        /// <summary>
        /// The binary report definition
        /// </summary>
        public byte[]? Definition { get; set; }

        /// <summary>
        /// The original "Print ID" field of the record as it was imported from CRAM
        /// </summary>
        public string? CramId { get; set; }

        /// <summary>
        /// Determines whether the report is owned by the current tenant, as opposed to the application
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// The print channel identifier to which this report is sent by default, when it is printed
        /// </summary>
        public int PrintChannelId { get; set; }

        /// <summary>
        /// The print channel to which this report is sent by default, when it is printed
        /// </summary>
        public PrintChannel? PrintChannel { get; set; }

        /// <summary>
        /// The serialized default parameters that are used by the report
        /// </summary>
        public string? DefaultParameters { get; set; }

        /// <summary>
        /// The category links that link this report to reporting categories
        /// </summary>
        public List<ReportCategory> CategoryLinks { get; set; } = new();

    }
}
