/*
 * Manages legacy user accounts: listing companies, logging in, deleting and updating all go
 * through BuildRequest, which targets /api/users/legacyUsers/ plus an action name and puts the
 * username in the body; GetUserToken instead posts to the authed-redirect userToken endpoint with
 * a second username to edit.
 */
using System.Diagnostics;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class UserCredentials : RequestsBase
    {
        public void GetCompanyList(IUser user, string username)
        {
            BuildRequest(user, "companyList", username).Send("POST", "body");
        }

        public void GetUserToken(IUser user, string username, string editUsername)
        {
            Request newRequest = CreateNewRequest(user, "/api/authedredirects/userToken");
            newRequest.SetProperty("body.username", username);
            newRequest.SetProperty("body.editUsername", editUsername);
            newRequest.Send("POST", "body");
        }

        public void LogIn(IUser user, string username, string password)
        {
            Request newRequest = BuildRequest(user, "login", username);
            // ShouldLog is set to false after BuildRequest, overriding its debugger-based value,
            // before the password is added to the body.
            newRequest.ShouldLog = false;
            newRequest.SetProperty("body.password", password);
            newRequest.Send("POST", "body");
        }

        public void Delete(IUser user, string username)
        {
            // DELETE still carries a body, since the path holds only the action and the username
            // travels in the body.
            BuildRequest(user, "delete", username).Send("DELETE", "body");
        }

        public void Update(IUser user, string username)
        {
            BuildRequest(user, "update", username).Send("POST", "body");
        }

        private Request BuildRequest(IUser user, string path, string username)
        {
            Request newRequest = CreateNewRequest(user, $"/api/users/legacyUsers/{path}");
            // Logging follows whether a debugger is attached; callers may override it afterwards,
            // as LogIn does.
            newRequest.ShouldLog = Debugger.IsAttached;
            newRequest.SetProperty("body.username", username);
            return newRequest;
        }
    }
}
