/*
 * Status for a company restore: event Id, company Id and log text, each defaulting to empty.
 */
using System;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class CompanyRestoreStatus
    {
        public string EventId { get; set; } = String.Empty;
        public string CompanyId { get; set; } = String.Empty;
        public string Log { get; set; } = String.Empty;
    }
}
