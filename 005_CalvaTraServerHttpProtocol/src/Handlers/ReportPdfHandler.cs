/*
 * Returns a stored report as a PDF. The session id is looked up first, and the report is then
 * fetched for that session's user by report id. A missing session and a report that GetReport
 * returns as null each give 404 with a JSON error, which differ only in their message.
 */
using CalvaTra.Server.HttpProtocol;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class ReportPdfHandler
    {
        [Import]
        public SessionManager Sessions { get; private set; }

        [Import]
        public IReportOutput Output { get; set; }
        
        public void Process(string sessionId, string reportId, Pigeon.Server.ServerRequest request)
        {
            var session = Sessions.TryGetSession(sessionId);
            if (session == null)
            {
                request.SendJson(404, new ErrorData("notfound", "Could not find session"));
                return;
            }
            
            var bytes = Output.GetReport(session.User, reportId);
            if (bytes == null)
            {
                request.SendJson(404, new ErrorData("notfound", "Could not find report"));
                return;
            }

            // The content type is set only on success; error replies go through SendJson instead.
            request.ResponseHeaders["Content-Type"] = "application/pdf";
            request.Send(200, bytes);
        }
    }
}
