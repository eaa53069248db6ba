/*
 * Status for duplicating a company. Unlike the other statuses, CompanyId is a Guid, defaulting to
 * Guid.Empty.
 */
using System;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class CompanyDuplicateStatus
    {
        public string EventId { get; set; } = String.Empty;
        public Guid CompanyId { get; set; }
        public string Log { get; set; } = String.Empty;
    }
}
