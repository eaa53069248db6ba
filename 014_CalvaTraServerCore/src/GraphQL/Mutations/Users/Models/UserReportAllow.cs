/*
 * Holds an Allow flag with optional ids for the entry, its company and its user.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations.Users.Models
{
    public class UserReportAllow
    {
        public string? Id { get; set; }
        public string? CompanyId { get; set; }
        public string? UserId { get; set; }

        public bool Allow { get; set; }
    }
}
