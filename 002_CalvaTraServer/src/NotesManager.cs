/*
 * Reads transaction notes from the report server with a GET request. Because it inherits from
 * AuthedRedirects, it can also request an authenticated redirect to the notes page.
 */
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.Web;
using System;
using System.ComponentModel.Composition;
using System.Net.Http;

namespace CalvaTra.Server
{
  [Export]
  class NotesManager : AuthedRedirects
  {
    public void GetLines(IUser user, string tableName, string transactionId, string group)
    {
      string token = Tokens.GetToken();

      Request r = new Request(user, new Uri(ReportServer.Uri, $"/api/transactionnotes?tableName={tableName}&transactionId={transactionId}&group={group}").ToString());
      // As in New, the latest request replaces any earlier one tracked for this user.
      CurrentRequests.AddOrUpdate(user, r, new Func<IUser, Request, Request>((IUser key, Request oldValue) => { return r; }));
      r.SetHeader("CompanyNumber", ReportServer.GetCompanyNumber(user));
      r.SetHeader("LegacyServerNumber", ReportServer.LegacyNumber);
      r.SetHeader("Token", token);
      r.Send("GET", "body");
    }

    public void GetNotesUrl(IUser user, string username, string tableName, string transactionId, string group)
    {
      // This relative path has no /api prefix, unlike the one in GetLines, and New posts it as
      // body.url.
      New(user, username, $"/transactionnotes?tableName={tableName}&transactionId={transactionId}&group={group}");
    }
  }
}
