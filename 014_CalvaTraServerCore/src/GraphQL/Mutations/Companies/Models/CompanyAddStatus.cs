/*
 * Status returned when a company is added: event Id, company Id and log text, each defaulting to
 * empty.
 */
using System;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class CompanyAddStatus
    {
        public string EventId { get; set; } = String.Empty;
        public string CompanyId { get; set; } = String.Empty;
        public string Log { get; set; } = String.Empty;
    }
}
