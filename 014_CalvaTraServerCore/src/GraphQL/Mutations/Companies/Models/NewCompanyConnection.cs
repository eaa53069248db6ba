/*
 * Carries the database server, database name, port and login credentials used to connect a new
 * company.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations.Companies.Models
{
    public class NewCompanyConnection
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public int Port { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
    }
}
