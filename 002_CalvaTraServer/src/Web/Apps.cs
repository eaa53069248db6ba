/*
 * Requests an app token by posting a username and app path to the authed-redirect appToken
 * endpoint.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Apps : AuthedRedirects
    {
        public void GetAppToken(IUser user, string username, string appPath)
        {
            PostNewRequest(user, username, appPath, "/appToken");
        }
    }
}
