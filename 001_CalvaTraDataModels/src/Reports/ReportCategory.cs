namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// Represents an entry that links a report to a category, and for which the PK is a composite of the two foreign keys
    /// </summary>
    public class ReportCategory {

        /// <summary>
        /// The report that is linked to a category
        /// </summary>
        public string? ReportId { get; set; }

        /// <summary>
        /// The report that is linked to a category
        /// </summary>
        public Report? Report { get; set; }

        /// <summary>
        /// The category to which the report is linked
        /// </summary>
        public string? CategoryId { get; set; }

        /// <summary>
        /// The category to which the report is linked
        /// </summary>
        public Category? Category { get; set; }

        /// <summary>
        /// Determines whether this record is owned by the tenant, as opposed to the application
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// Determines whether the report against which this link applies is owned by the tenant, as opposed to the application
        /// </summary>
        public bool ReportIsCustom { get; set; }

    }
}
