/*
 * Authorization resource tying a username and company to one report.
 */
namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class ReportAuth
    {        
        public string ReportId { get; set; }
        public string Username { get; set; }
        public string CompanyId { get; set; }
    }
}
