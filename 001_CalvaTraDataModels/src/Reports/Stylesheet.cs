namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// A record that contains the data for a report Stylesheet
    /// </summary>
    public class Stylesheet : BaseNamedModel {

        /// <summary>
        /// The binary stylesheet definition
        /// </summary>
        public byte[]? Styles { get; set; }

        /// <summary>
        /// Determines whether this stylesheet is owned by the current tenant, as opposed to the application
        /// </summary>
        public bool IsCustom { get; set; }

    }
}
