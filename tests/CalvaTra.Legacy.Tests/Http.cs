/*
 * Extension helpers on HttpClient for the session API: posting JSON, logging in, long-polling a
 * session's output and matching command entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CalvaTra.Legacy.Tests
{
    internal static class Http
    {
        public static Task<HttpResponseMessage> PostJson(this HttpClient client, string path, JToken body)
        {
            return client.PostAsync(path, new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Posts the credentials to "client" and parses the body whatever the status code, so a
        /// caller reading "id" after a refusal gets null rather than an exception.
        /// </summary>
        public static async Task<JObject> Login(this HttpClient client, string userId, string password)
        {
            var response = await client.PostJson("client", new JObject(new JProperty("userId", userId), new JProperty("password", password)));
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Long-polls until the output holds an entry that matches, gathering all entries.
        /// </summary>
        public static async Task<List<JObject>> PollUntil(this HttpClient client, string id, System.Func<JObject, bool> match)
        {
            // At most five polls. The loop stops early once any gathered entry matches, and a 204
            // means that round brought no output. Everything gathered is returned even without a
            // match, so the caller's assertion reports the failure.
            var all = new List<JObject>();
            for (var i = 0; i < 5 && !all.Any(match); i++)
            {
                var response = await client.PostAsync($"client/{id}/poll", null);
                if ((int)response.StatusCode == 204)
                    continue;
                all.AddRange(JArray.Parse(await response.Content.ReadAsStringAsync()).Cast<JObject>());
            }
            return all;
        }

        /// <summary>
        /// An entry counts as a command only when its "type" is "command" and its "command" field
        /// equals the name.
        /// </summary>
        public static bool IsCommand(this JObject output, string name)
        {
            return (string)output["type"] == "command" && (string)output["command"] == name;
        }
    }
}
