/*
 * Holds three string settings, FileName, Name and Table, each defaulting to an empty string rather
 * than null.
 */
namespace CalvaTra.Server.Core.GraphQL.Queries.Companies.Models
{
    public class SeedDataConfig
    {
        public string FileName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Table { get; set; } = string.Empty;
    }
}
