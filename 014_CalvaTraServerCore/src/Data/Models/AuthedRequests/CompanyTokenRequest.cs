/*
 * Names a user and the company section to open.
 */
namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class CompanyTokenRequest
    {
        public string Username { get; set; }
        public string Section { get; set; }
    }
}
