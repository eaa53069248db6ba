/*
 * Holds the web server base address and legacy server number read from configuration, and checks
 * login tokens against that server over HTTP. It also tracks in memory which company number each
 * user last chose. Token checks fail closed: a missing address, a timeout or a network error all
 * return false.
 */
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CalvaTra.Server.Implementation
{
    [Export(typeof(IReportServer))]
    internal class ReportServer : IReportServer
    {
        public ReportServer()
        {
            var value = ConfigurationManager.AppSettings["webServerUri"];
            if (!string.IsNullOrEmpty(value))
            {
                Uri = new Uri(value);
            }

            var legacyNumber = ConfigurationManager.AppSettings["legacyServerNumber"];
            if (!string.IsNullOrEmpty(legacyNumber))
            {                
                int.TryParse(legacyNumber, out this.legacyNumber);
            }
        }

        public Uri Uri
        {
            get;
        }

        public int LegacyNumber
        {
            get { return legacyNumber; }
        }

        public async Task<bool> VerifyToken(string token)
        {
            if (Uri == null)
            {
                return false;
            }

            // The leading slash makes this path replace any path in the configured base address.
            var uri = new Uri(Uri, "/api/tokens/verify");
            var request = new JObject(new JProperty("token", token), new JProperty("legacyServerNumber", LegacyNumber));
            try
            {
                using (var client = new HttpClient())
                using (var message = new HttpRequestMessage(HttpMethod.Post, uri))
                {
                    // A timeout surfaces as TaskCanceledException and is treated as an invalid
                    // token.
                    client.Timeout = TimeSpan.FromSeconds(10);
                    
                    message.Content = new StringContent(request.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead);
                    // Only 204 No Content means the token is valid; any other status, including
                    // 200, is rejected.
                    return response.StatusCode == HttpStatusCode.NoContent;
                }
            }
            catch (TaskCanceledException)
            {                
                return false;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        public int GetCompanyNumber(IUser user)
        {
            if (!currentCompanys.ContainsKey(user))
            {
                // users default to company 1 unless they have explicitly logged into another one.
                return 1;
            }

            return currentCompanys[user];
        }

        public void SetCompanyNumber(IUser user, int number)
        {
            // remembers the last company the user logged into.
            if (currentCompanys.ContainsKey(user))
            {
                // Overwrites the stored number, or adds it the first time the user picks a
                // company.
                currentCompanys[user] = number;
            }
            else
            {
                currentCompanys.TryAdd(user, number);
            }
        }

        /// <summary>
        /// Stays 1 when the setting is missing or empty; a value that fails to parse leaves 0,
        /// since TryParse writes its out argument either way.
        /// </summary>
        private int legacyNumber = 1;
        /// <summary>
        /// Keyed by user and shared across threads; users without an entry report company 1.
        /// </summary>
        private ConcurrentDictionary<IUser, int> currentCompanys = new ConcurrentDictionary<IUser, int>();
    }
}
