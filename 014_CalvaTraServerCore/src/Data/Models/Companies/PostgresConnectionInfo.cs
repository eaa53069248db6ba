using System;
using Npgsql;

namespace CalvaTra.Server.Core.Data.Models.Companies
{
    /// <summary>
    /// The parts of a PostgreSQL connection string, as the company pages and psql need them.
    /// </summary>
    public class PostgresConnectionInfo
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public string Database { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }

        public PostgresConnectionInfo()
        {
        }

        public PostgresConnectionInfo(string connectionString)
        {
            var builder = new NpgsqlConnectionStringBuilder(connectionString);
            Server = builder.Host;
            Port = builder.Port;
            Database = builder.Database;
            UserId = builder.Username;
            Password = builder.Password;
        }

        /// <summary>
        /// The Npgsql connection string, in the "Server=..;Port=..;Database=..;User Id=..;Password=.." form.
        /// </summary>
        public override string ToString()
        {
            return $"Server={Server};Port={Port};Database={Database};User Id={UserId};Password={Password};";
        }

        public string ToUriString()
        {
            return ToUriString(Database);
        }

        /// <summary>
        /// The same server, on the maintenance database "postgres".
        /// </summary>
        public string ToPostgresUriString()
        {
            return ToUriString("postgres");
        }

        private string ToUriString(string database)
        {
            return $"postgres://{Uri.EscapeDataString(UserId ?? "")}:{Uri.EscapeDataString(Password ?? "")}@{Server}:{Port}/{Uri.EscapeDataString(database ?? "")}";
        }
    }
}
