/*
 * Carries the outcome of a company connection string check as a flag and a message.
 */
namespace CalvaTra.Server.Core.GraphQL.Models
{
    public class CompanyConnectionStringVerificationResult
    {
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
