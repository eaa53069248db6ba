/*
 * Manages legacy user accounts on the report server. Each public method builds a request to
 * /api/authmanagement/legacyUsers/{path} through BuildRequest, adds any extra body fields, and
 * sends it with that endpoint's HTTP verb.
 */
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.Web;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;

namespace CalvaTra.Server
{
  [Export]
  class UserCredentials : RequestsBase
  {
    #region Server - user Management
    public void GetCompanyList(IUser user, string username)
    {
      Request r = BuildRequest(user, "companyList", username);
      r.Send("POST", "body");
    }

    public void LogIn(IUser user, string username, string password)
    {
      Request r = BuildRequest(user, "login", username);
      // BuildRequest has already stored r as the current request, so the password is added to that
      // same tracked object before sending.
      r.SetProperty("body.password", password);
      r.Send("POST", "body");
    }

    public void Delete(IUser user, string username)
    {
      Request r = BuildRequest(user, "delete", username);
      // The username travels in the request body even on this DELETE.
      r.Send("DELETE", "body");
    }

    public void Update(IUser user, string username)
    {
      Request r = BuildRequest(user, "update", username);
      r.Send("POST", "body");
    }

    Request BuildRequest(IUser user, string path, string username)
    {
      string token = Tokens.GetToken();

      Request r = new Request(user, new Uri(ReportServer.Uri, $"/api/authmanagement/legacyUsers/{path}").ToString());
      // Request logging is enabled only when a debugger is attached.
      r.ShouldLog = Debugger.IsAttached;
      r.SetHeader("CompanyNumber", ReportServer.GetCompanyNumber(user));
      r.SetHeader("LegacyServerNumber", ReportServer.LegacyNumber);
      r.SetHeader("Token", token);
      r.SetProperty("body.username", username);
      CurrentRequests.AddOrUpdate(user, r, new Func<IUser, Request, Request>((IUser key, Request oldValue) => { return r; }));
      return r;
    }
    #endregion
  }
}
