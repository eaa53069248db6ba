namespace CalvaTra.DataModels.Reports {

    /// <summary>
    /// Represents a printer destination for reports
    /// </summary>
    public class PrintChannel {

        /// <summary>
        /// The PK identifier of the channel
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The user-friendly name of the print channel
        /// </summary>
        public string? Name { get; set; }

    }
}
