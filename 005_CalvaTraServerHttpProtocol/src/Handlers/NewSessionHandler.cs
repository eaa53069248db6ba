/*
 * Handles a login request. It reads LoginData, rejects conflicting or incomplete options with 400,
 * then authenticates by saved token, password or API token. The token and password paths go
 * through IAuthProvider and can issue a reusable token when Save is set. The API-token path asks
 * the report server to verify the token, then logs in by user id and number. Sessions.Login
 * creates the session, whose key and user number are returned as ConnectionData;
 * UserNotAvailableException and InvalidUserException become 500 responses.
 */
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class NewSessionHandler
    {
        [Import]
        public SessionManager Sessions { get; set; }

        [Import]
        public IAuthProvider Auth { get; set; }

        [Import]
        public IReportServer ReportServer { get; set; }

        public async Task Process(Pigeon.Server.ServerRequest request)
        {
            var data = request.ReadJson<LoginData>();
            if (data == null)
            {
                request.SendJson(400, new ErrorData("invalid", "Invalid data"));
                return;
            }

            // At most one credential may be given; for example, a token together with a password
            // gives 400 before any authentication is tried.
            if ((data.Token != null && data.Password != null) ||
                (data.Token != null && data.ApiToken != null) ||
                (data.Password != null && data.ApiToken != null))
            {
                request.SendJson(400, new ErrorData("invalid", "Only one authentication method may be specified"));
                return;
            }

            // Save is accepted only with a password login; with a token or an API token it gives
            // 400.
            if ((data.Token != null && data.Save) || (data.ApiToken != null && data.Save))
            {
                request.SendJson(400, new ErrorData("invalid", "Cannot specify save when using saved credentials"));
                return;
            }

            if (data.CompanyNumber != null && data.ApiToken == null)
            {
                request.SendJson(400, new ErrorData("invalid", "Company number can only be specified when using an API token"));
                return;
            }

            string token = null;
            Session session;

            try
            {
                if (data.ApiToken == null)
                {
                    IAuthUser authUser = null;
                    if (data.Token != null)
                    {
                        authUser = Auth.LoginWithToken(data.UserId, data.Token);
                    }
                    else
                    {
                        // This branch also catches a request that sends no credential at all,
                        // since the token and API token are both null here.
                        if (String.IsNullOrEmpty(data.Password))
                        {
			    request.SendJson(400, new ErrorData("invalid", "Invalid password"));
			    return;
                        }
                        authUser = Auth.Login(data.UserId, data.Password);
                    }

                    // Bad credentials from either login call arrive as null and are answered with
                    // 401.
                    if (authUser == null)
                    {
                        request.SendJson(401, new ErrorData("unauthorized", "The user or password was invalid"));
                        return;
                    }

                    session = Sessions.Login(authUser, data.Replace);

                    // The token is created only after Sessions.Login returns, so a login that
                    // throws there issues no token.
                    if (data.Save)
                    {
                        token = Auth.CreateToken(authUser);
                    }
                }
                else
                {
                    bool success = await ReportServer.VerifyToken(data.ApiToken);
                    if (!success)
                    {
                        request.SendJson(401, new ErrorData("unauthorized", "Invalid API token"));
                        return;
                    }

                    session = Sessions.Login(data.UserId, data.UserNumber, data.ExcludeUsers, data.Replace, data.CompanyNumber);
                }
            }
            catch (UserNotAvailableException)
            {
                // The error body lists the current sessions so the client can see which users are
                // taken.
                request.SendJson(500, new UserNotAvailableData(Sessions.LoggedIn));
                return;
            }
            catch (InvalidUserException)
            {
                request.SendJson(500, new ErrorData("invalid user", "The specified user configuration is invalid"));
                return;
            }

            // Token stays null unless Save was set on a password login.
            ConnectionData connectionData = new ConnectionData
            {
                InstanceID = session.Key,
                User = session.User.Number,
                Token = token,
            };
            request.SendJson(200, connectionData);
        }
    }
}
