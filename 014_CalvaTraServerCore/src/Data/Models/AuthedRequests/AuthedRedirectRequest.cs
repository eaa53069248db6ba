/*
 * Request body that names a user and a target URL, plus an Api flag.
 */
using Newtonsoft.Json;
namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class AuthedRedirectRequest
    {
        public string CramReportId { get; set; }
        public string Username { get; set; }
        public string Url { get; set; }
        public bool Api { get; set; }
    }
}
