using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Queries.Companies.Models
{
    /// <summary>
    /// One choice of seed data for a new company: a file (with its table) or a group of choices.
    /// </summary>
    public class SeedDataOption
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public bool? Value { get; set; }
        public string Table { get; set; }
        public List<SeedDataOption> Items { get; set; }
    }
}
