namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// Represents an entry that is made to the "Print Log Table" in CRAM
    /// </summary>
    public class Log : BaseNamedModel {

        /// <summary>
        /// The corresponding CRAM identifier for the log
        /// </summary>
        public string? CramId { get; set; }

        /// <summary>
        /// The serialized parameters that were used when the report was printed
        /// </summary>
        public string? Parameters { get; set; }

        /// <summary>
        /// The identifier of the report for which the log entry was made
        /// </summary>
        public string? ReportId { get; set; }

        /// <summary>
        /// Determines whether the report for this log entry is owned by application or by the tenant
        /// </summary>
        public bool ReportIsCustom { get; set; }

        /// <summary>
        /// The name of the user that printed the report
        /// </summary>
        public string? Username { get; set; }

    }
}
