/*
 * Models used by the company admin pages. CompanyDTO carries a company's fields for editing, plus
 * a parsed Postgres connection and a migration flag. The mappers turn a stored Company into either
 * the full DTO or a bare id-and-name pair.
 */
using System.ComponentModel;
using CalvaTra.Server.Core.Data.Models.Companies;

namespace CalvaTra.Server.Core.Areas.Companies.Models
{
    /// <summary>
    /// A company as the company pages and grid show and edit it.
    /// </summary>
    public class CompanyDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Number { get; set; }
        [DisplayName("Legacy Server Number")]
        public int LegacyServerNumber { get; set; }
        /// <summary>
        /// Starts as an empty instance so form binding and the Add page can set its fields without
        /// a null check.
        /// </summary>
        public PostgresConnectionInfo PgConnection { get; set; } = new PostgresConnectionInfo();
        /// <summary>
        /// Map never sets this, so it stays false until BaseModel.LoadFromId asks the company
        /// database.
        /// </summary>
        public bool HasPendingMigrations { get; set; }
        [DisplayName("Client App URL")]
        public string ClientAppUrl { get; set; }
        public string Notes { get; set; }
    }

    public class CompanyDTOMapper
    {
        public CompanyDTO Map(Company company)
        {
            return new CompanyDTO
            {
                Id = company.Id,
                Name = company.Name,
                Number = company.Number,
                LegacyServerNumber = company.LegacyServerNumber,
                PgConnection = string.IsNullOrEmpty(company.ConnectionString) ? new PostgresConnectionInfo() : new PostgresConnectionInfo(company.ConnectionString),
                ClientAppUrl = company.ClientAppUrl,
                Notes = company.Notes
            };
        }
    }

    public class CompanySelect
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class CompanySelectMapper
    {
        /// <summary>
        /// Copies only Id and Name, so the result is safe to use where the connection string must
        /// not be carried.
        /// </summary>
        public CompanySelect Map(Company company)
        {
            return new CompanySelect { Id = company.Id, Name = company.Name };
        }
    }
}
