namespace CalvaTra.Server.Core.Services.Models
{
    /// <summary>
    /// Where the bulk import of one exported company stands.
    /// </summary>
    public class CompanyImportStatus
    {
        public string CompanyId { get; set; }
        public string Name { get; set; }
        public string FolderName { get; set; }
        public long Size { get; set; }
        public string DatabaseCreationStatus { get; set; }
        public string DataImportStatus { get; set; }
        public string MigrationStatus { get; set; }
        public string Log { get; set; }
    }
}
