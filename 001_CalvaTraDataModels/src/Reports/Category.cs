using System.Collections.Generic;

namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// Represents a report category to which other reports are linked
    /// </summary>
    public class Category : BaseNamedModel {

        /// <summary>
        /// The reports that are linked to this category
        /// </summary>
        public List<ReportCategory>? ReportLinks { get; set; }

        /// <summary>
        /// The policy identifier (name) to use to restrict access to this category
        /// </summary>
        public string? Policy { get; set; }

        /// <summary>
        /// The policy identifier (name) to use to restrict access to this category as a "parent" policy
        /// </summary>
        public string? ParentPolicyId { get; set; }

        /// <summary>
        /// Determines whether the category is owned by the current tenant, as opposed to the application
        /// </summary>
        public bool IsCustom { get; set; }

    }
}
