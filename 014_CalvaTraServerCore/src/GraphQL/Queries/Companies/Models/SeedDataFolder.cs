using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Queries.Companies.Models
{
    /// <summary>
    /// A seed-data folder's config.json: its category, the company migration its files were
    /// exported at, and its files.
    /// </summary>
    public class SeedDataFolder
    {
        public string Category { get; set; }
        public string DatabaseVersion { get; set; }
        public List<SeedDataConfig> Files { get; set; } = new List<SeedDataConfig>();
    }
}
