/*
 * Posts a username and section to the companyToken endpoint, building the request itself because
 * the inherited PostNewRequest would send a url field instead of section.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class CompaniesManager : AuthedRedirects
    {
        public void GetCompanyToken(IUser user, string username, string section = "profile")
        {
            Request newRequest = CreateNewRequest(user, "/api/authedredirects/companyToken");
            newRequest.SetProperty("body.username", username);
            newRequest.SetProperty("body.section", section);
            newRequest.Send("POST", "body");
        }
    }
}
