using System.Collections.Generic;

namespace CalvaTra.Server.Core.Authorization.Attributes
{
    /// <summary>
    /// One entry of the policy catalogue; report categories name the report categories whose
    /// reports fall under the policy.
    /// </summary>
    public class Policy
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<Policy> ChildPolicies { get; set; } = new List<Policy>();
        public List<string> ReportCategories { get; set; } = new List<string>();
    }
}
