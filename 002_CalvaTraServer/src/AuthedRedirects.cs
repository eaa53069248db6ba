/*
 * Sends an authenticated redirect request for a user. It posts the username and target URL with
 * token and server headers, and records the request as that user's current request.
 */
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.Web;
using System;
using System.ComponentModel.Composition;

namespace CalvaTra.Server
{
  [Export]
  class AuthedRedirects : RequestsBase
  {
    public void New(IUser user, string username, string url)
    {
      string token = Tokens.GetToken();

      Request r = new Request(user, new Uri(ReportServer.Uri, "/api/authedredirects").ToString());
      // The update function ignores the old value, so this request replaces any earlier one
      // tracked for the user.
      CurrentRequests.AddOrUpdate(user, r, new Func<IUser, Request, Request>((IUser key, Request oldValue) => { return r; }));
      r.SetHeader("LegacyServerNumber", ReportServer.LegacyNumber);
      r.SetHeader("CompanyNumber", ReportServer.GetCompanyNumber(user));
      r.SetHeader("Token", token);
      r.SetProperty("body.username", username);
      r.SetProperty("body.url", url);
      r.Send("POST", "body");
    }
  }
}
