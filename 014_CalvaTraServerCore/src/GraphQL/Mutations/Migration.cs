using System;
using System.Globalization;
using CalvaTra.Server.Core.Data.Models.Companies;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
    /// <summary>A migration of a company database and its state there.</summary>
    public class Migration
    {
        public Migration(string name, MigrationStatus status, string companyId = null)
        {
            Name = name;
            Status = status;
            CompanyId = companyId;
        }

        public string Name { get; set; }
        public MigrationStatus Status { get; set; }
        public string CompanyId { get; set; }

        /// <summary>When the migration was made: the timestamp its id starts with (yyyyMMddHHmmss).</summary>
        public DateTime? Added => Name != null && Name.Length >= 14 && DateTime.TryParseExact(Name.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var added) ? added : null;
    }
}
