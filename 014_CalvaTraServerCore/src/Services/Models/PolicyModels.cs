using System.Collections.Generic;
using CalvaTra.Server.Core.Authorization.Attributes;

namespace CalvaTra.Server.Core.Services.Models
{
    public enum PolicyType
    {
        Policy,
        Report
    }

    /// <summary>
    /// A policy (or report) a user holds in a company, directly or through groups.
    /// </summary>
    public class CompanyAuthorizationPolicy
    {
        public string CompanyId { get; set; }
        public string PolicyId { get; set; }
        public string UserId { get; set; }
        public bool Enabled { get; set; }
        public PolicyType Type { get; set; }
        public string[] GroupIds { get; set; }
        public string ParentId { get; set; }
    }

    /// <summary>
    /// A catalogue entry with its parent, as the permission lists show it.
    /// </summary>
    public class ParentalPolicies
    {
        public PolicyType Type { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ParentId { get; set; }
        public List<Policy> ChildPolicies { get; set; }
        public List<string> ReportCategories { get; set; }
        public List<string> AvailableOn { get; set; } = new List<string>();
    }
}
