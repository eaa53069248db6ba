/*
 * Holds a login request as NewSessionHandler reads it: a required user id and one credential
 * (saved token, password or API token), with extra options for the API-token path.
 */
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class LoginData
    {
        [JsonProperty("userId", Required = Required.Always)]
        public string UserId { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("apiToken")]
        public string ApiToken { get; set; }

        [JsonProperty("userNumber")]
        public int? UserNumber { get; set; }

        [JsonProperty("excludeUsers")]
        public int[] ExcludeUsers { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// Asks for a reusable token; NewSessionHandler rejects it with a token or an API token.
        /// </summary>
        [JsonProperty("save")]
        public bool Save { get; set; }

        [JsonProperty("replace")]
        public string Replace { get; set; }

        [JsonProperty("companyNumber")]
        public int? CompanyNumber { get; set; }
    }
}
