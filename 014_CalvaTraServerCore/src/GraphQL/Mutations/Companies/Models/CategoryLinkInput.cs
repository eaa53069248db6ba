/*
 * Input shape for one report-to-category link, identified by report and category Ids and their
 * custom flags.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class CategoryLinkInput
    {
        public string ReportId { get; set; }
        public string CategoryId { get; set; }
        public bool IsCustom { get; set; }
        public bool ReportIsCustom { get; set; }
    }
}
