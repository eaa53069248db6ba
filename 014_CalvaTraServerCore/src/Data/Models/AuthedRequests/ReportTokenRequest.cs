/*
 * Asks for a report by CRAM id, with output type, raw parameter string and optional print channel.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class ReportTokenRequest
    {
        public string CramReportId { get; set; }
        public string Output { get; set; }
        public string Parameters { get; set; }
        public string Username { get; set; }
        public int? PrintChannelId { get; set; }
    }
}
