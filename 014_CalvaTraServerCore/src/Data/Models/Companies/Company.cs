using System.ComponentModel.DataAnnotations.Schema;
using CalvaTra.DataModels;

namespace CalvaTra.Server.Core.Data.Models.Companies
{
    /// <summary>
    /// A company of the application database: its numbers on the legacy server and the connection
    /// string of its own database.
    /// </summary>
    public class Company : BaseNamedModel
    {
        public int Number { get; set; }
        public int LegacyServerNumber { get; set; }
        public string ConnectionString { get; set; }
        public string FmtVersion { get; set; }
        public string ClientAppUrl { get; set; }

        [NotMapped]
        public PostgresConnectionInfo DatabaseConnection => new PostgresConnectionInfo(ConnectionString);
    }
}
