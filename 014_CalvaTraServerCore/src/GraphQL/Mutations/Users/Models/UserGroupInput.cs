/*
 * Group values sent to UserGroupUpdate, which saves Authorizations of type Policy as group
 * policies and passes those of type Report to the report authorization service.
 */
using System.Collections.Generic;
using CalvaTra.Server.Core.Services.Models;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Users.Models
{
    public class UserGroupInput
    {
        public string? Id { get; set; }
        public string? Notes { get; set; }
        public string Name { get; set; }
        public List<CompanyAuthorizationPolicy> Authorizations { get; set; }
        public string[] Members { get; set; }
    }
}
