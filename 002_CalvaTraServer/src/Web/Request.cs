/*
 * Builds and sends one HTTP call. SetHeader fills a name/value dictionary, and SetProperty grows a
 * JSON object along dotted paths. Send picks the body token, if any, and starts SendAsync without
 * awaiting it, keeping the task in Completion. When that task ends, StatusCode and ResponseBody
 * hold the answer, or Error holds the exception's message. Callers must wait on Completion before
 * reading them. All instances share one static HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using NLog;

namespace CalvaTra.Server.Web
{
    /// <summary>
    /// One call to the core web server: headers, a JSON document built from dotted paths
    /// ("body.username"), sent in the background; the answer's status and body are kept.
    /// </summary>
    public class Request
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A call that runs past 30 seconds throws inside SendAsync, and the catch there records it
        /// as Error.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly JObject properties = new JObject();

        public Request(IUser user, string url)
        {
            User = user;
            Url = url;
        }

        public IUser User { get; private set; }
        public string Url { get; private set; }
        public bool ShouldLog { get; set; } = true;

        public Task Completion { get; private set; }
        public int? StatusCode { get; private set; }
        public string ResponseBody { get; private set; }
        public string Error { get; private set; }

        public void SetHeader(string name, object value)
        {
            // A null value is sent as an empty header, and setting the same name again replaces
            // the earlier value.
            headers[name] = value == null ? "" : value.ToString();
        }

        public void SetProperty(string path, string value)
        {
            var parts = path.Split('.');
            var obj = properties;
            for (var i = 0; i < parts.Length - 1; i++)
            {
                // For example, "body.username" on an empty object first creates {"body":{}}. An
                // intermediate key that holds a non-object value is overwritten by a new empty
                // object.
                if (!(obj[parts[i]] is JObject child))
                    obj[parts[i]] = child = new JObject();
                obj = child;
            }
            // A path without dots sets a top-level key.
            obj[parts[parts.Length - 1]] = value;
        }

        public void Send(string method)
        {
            Send(method, null);
        }

        /// <summary>
        /// Sends the JSON found under bodyPath as the body, if there is any.
        /// </summary>
        public void Send(string method, string bodyPath)
        {
            // A bodyPath that matches nothing gives null, so the request goes without content.
            var body = bodyPath == null ? null : properties.SelectToken(bodyPath);
            // Each Send replaces Completion, and the call is not awaited here.
            Completion = SendAsync(method, body?.ToString(Newtonsoft.Json.Formatting.None));
        }

        private async Task SendAsync(string method, string body)
        {
            if (ShouldLog)
                logger.Info("{0} {1} {2}", method, Url, body);
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), Url))
                {
                    foreach (var header in headers)
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    // The body is only attached when present, so GET-style calls carry no
                    // Content-Type.
                    if (body != null)
                        message.Content = new StringContent(body, Encoding.UTF8, "application/json");

                    using (var response = await client.SendAsync(message).ConfigureAwait(false))
                    {
                        // Non-success statuses do not throw here. They are simply recorded along
                        // with the body.
                        ResponseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        StatusCode = (int)response.StatusCode;
                    }
                }
                if (ShouldLog)
                    logger.Info("{0} {1} answered {2}", method, Url, StatusCode);
            }
            catch (Exception e)
            {
                // StatusCode stays null when the failure comes before any response. Failures are
                // logged even when ShouldLog is false.
                Error = e.Message;
                logger.Error(e, "{0} {1} failed", method, Url);
            }
        }
    }
}
