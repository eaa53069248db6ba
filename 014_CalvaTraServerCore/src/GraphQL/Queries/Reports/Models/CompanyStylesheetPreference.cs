namespace CalvaTra.Server.Core.GraphQL.Queries.Reports.Models
{
    /// <summary>The report stylesheet a company uses.</summary>
    public class CompanyStylesheetPreference
    {
        public string CompanyId { get; set; }
        public string StylesheetId { get; set; }
    }
}
