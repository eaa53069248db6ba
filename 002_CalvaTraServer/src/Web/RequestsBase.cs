using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    /// <summary>
    /// Base of the calls made to the core web server on CRAM's behalf: each request carries the
    /// server number, the user's company number and a fresh token, and is kept as the user's
    /// current request.
    /// </summary>
    public abstract class RequestsBase
    {
        [Import]
        public IReportServer ReportServer { get; set; }

        [Import]
        public Tokens Tokens { get; set; }

        public ConcurrentDictionary<IUser, Request> CurrentRequests { get; } = new ConcurrentDictionary<IUser, Request>();

        protected Request CreateNewRequest(IUser user, string path)
        {
            var request = new Request(user, new Uri(ReportServer.Uri, path).ToString());
            request.SetHeader("LegacyServerNumber", ReportServer.LegacyNumber);
            request.SetHeader("CompanyNumber", ReportServer.GetCompanyNumber(user));
            request.SetHeader("Token", Tokens.GetToken());
            CurrentRequests[user] = request;
            return request;
        }
    }
}
