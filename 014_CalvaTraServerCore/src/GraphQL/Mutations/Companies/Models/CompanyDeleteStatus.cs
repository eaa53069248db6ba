/*
 * Status for a company deletion: company Id and log text, both defaulting to empty.
 */
using System;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class CompanyDeleteStatus
    {
        public string CompanyId { get; set; } = String.Empty;
        public string Log { get; set; } = String.Empty;
    }
}
