/*
 * Extends the error body with code "not available" and the list of current sessions, so a failed
 * login can report who is logged in.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class UserNotAvailableData : ErrorData
    {
	    [JsonProperty("loggedIn")]
	    public List<SessionData> LoggedIn { get; private set; }

	    public UserNotAvailableData(List<SessionData> loggedIn)
		    : base("not available", "No users are available")
	    {
		    LoggedIn = loggedIn;
	    }
    }
}
