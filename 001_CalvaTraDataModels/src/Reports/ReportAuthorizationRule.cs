using CalvaTra.DataModels.Users;

namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// A record that represents an access rule that determines which reports can be printed by a user group
    /// </summary>
    public class ReportAuthorizationRule : BaseModel {

        /// <summary>
        /// The user's id that is granted access to the report via this rule
        /// </summary>
        public string? UserId {
            get; set;
        }

        /// <summary>
        /// The user group to which this record applies
        /// </summary>
        public UserGroup? UserGroup {
            get; set;
        }

        /// <summary>
        /// The identifier of the user group that is granted access to the report via this rule
        /// </summary>
        public string? UserGroupId {
            // A rule may name a user, a user group, or both; this class leaves it to the caller to
            // decide which one applies.
            get; set;
        }

        /// <summary>
        /// The report to which this record applies
        /// </summary>
        public Report? Report {
            get; set;
        }

        /// <summary>
        /// The identifier of the report to which this rule applies
        /// </summary>
        public string? ReportId {
            // ReportId works with ReportIsCustom to pick between a tenant report and an
            // application report that share an Id.
            get; set;
        }

        /// <summary>
        /// Determines whether the report to which this rule applies is owned by the tenant, as opposed to the application
        /// </summary>
        public bool? ReportIsCustom {
            // Nullable, unlike the same flag on Log and ReportCategory, so a rule may leave the
            // ownership unspecified.
            get; set;
        }

        /// <summary>
        /// The category to which this record applies
        /// </summary>
        public Category? Category {
            get; set;
        }

        /// <summary>
        /// The identifier of the category that grants access to reports via the rule
        /// </summary>
        public string? CategoryId {
            // A rule can grant access to a whole category instead of to a single report; AllowAll
            // only matters in that case.
            get; set;
        }

        /// <summary>
        /// If this rule grants access to a category as a whole, determines whether the rule allows all reports within that category to be accessed, including new ones
        /// </summary>
        public bool AllowAll {
            // Per its description, when set, reports added to the category later are allowed too,
            // without new rules.
            get; set;
        }

    }
}
