/*
 * Holds a company's full name, short name and initials as plain strings.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class CompanyNames
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Initials { get; set; }
    }
}
