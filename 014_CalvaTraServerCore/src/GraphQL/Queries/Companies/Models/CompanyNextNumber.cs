/*
 * Carries the next free company number returned by the CompanyNextNumber query.
 */
namespace CalvaTra.Server.Core.GraphQL.Queries.Companies.Models
{
    public class CompanyNextNumber
    {
        public int Number { get; set; }
    }
}
