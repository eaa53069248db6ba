/*
 * Base for authed-redirect calls: builds a request under /api/authedredirects, optionally suffixed
 * by an endpoint, and posts a body holding username and url.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class AuthedRedirects : RequestsBase
    {
        public void PostNewRequest(IUser user, string username, string url, string endpoint = "")
        {
            // An empty endpoint, the default, targets /api/authedredirects itself; a value such as
            // "/appToken" is appended as given, so it needs its leading slash.
            Request newRequest = CreateNewRequest(user, $"/api/authedredirects{endpoint}");
            newRequest.SetProperty("body.username", username);
            newRequest.SetProperty("body.url", url);
            newRequest.Send("POST", "body");
        }
    }
}
