/*
 * Describes one logged-in session for JSON output: a user string and the time the session was last
 * used, both set at construction.
 */
using Newtonsoft.Json;
using System;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class SessionData
    {
        public SessionData(string user, DateTime lastUsed)
        {
            User = user;
            LastUsed = lastUsed;
        }

        [JsonProperty("user")]
        public string User { get; private set; }

        [JsonProperty("lastUsed")]
        public DateTime LastUsed { get; private set; }
    }
}
