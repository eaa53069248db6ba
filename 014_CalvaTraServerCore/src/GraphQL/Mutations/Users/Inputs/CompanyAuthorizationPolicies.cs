/*
 * Holds one company authorization row: an optional company and user, an enabled flag, a policy id
 * that defaults to empty, and its PolicyType.
 */
using System;
using CalvaTra.Server.Core.Services.Models;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Users.Inputs
{
    public class CompanyAuthorizationPolicies
    {
        public string? CompanyId { get; set; }
        public string? UserId { get; set; }
        public bool Enabled { get; set; }
        public string PolicyId { get; set; } = string.Empty;
        public PolicyType Type { get; set; }
    }
}
