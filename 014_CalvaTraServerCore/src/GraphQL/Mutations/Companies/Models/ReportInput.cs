/*
 * Input for ReportUpdateAsync, which copies Name, Notes, CramId, PrintChannelId and
 * DefaultParameters onto the stored report and treats CategoryLinks as the complete set of wanted
 * links.
 */
using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class ReportInput
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public string CramId { get; set; }
        public bool IsCustom { get; set; }
        public int PrintChannelId { get; set; }
        public string DefaultParameters { get; set; }
        public List<CategoryLinkInput> CategoryLinks { get; set; }
    }
}
