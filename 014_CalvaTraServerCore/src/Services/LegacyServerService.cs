/*
 * Verifies a token against a numbered legacy server over HTTP, and retries only when the server
 * answers Bad Gateway. VerifyToken looks up the server's HTTP URI through ServerManagerService and
 * then calls TryVerify in a loop. TryVerify posts the payload as JSON to "tokens/verify" relative
 * to that URI and turns the outcome into a VerifyResponse, adding a readable message when it
 * fails. VerifyResponse carries the success flag, status code and message, and its server URI is
 * kept out of JSON output.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Humanizer;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using CalvaTra.Server.Core.Services.LegacyServers;

namespace CalvaTra.Server.Core.Services
{
    public class LegacyServerService
    {
        private IHttpClientFactory httpClientFactory;
        private ILogger<LegacyServerService> logger;
        private ServerManagerService serverService;

        public LegacyServerService(IHttpClientFactory httpClientFactory, ILogger<LegacyServerService> logger, ServerManagerService serverService)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
            this.serverService = serverService;
        }
        /// <summary>
        /// Counts every attempt, the first included: with retry starting at 1, Bad Gateway answers
        /// on attempts 1 to 4 wait 100, 200, 300 and 400 ms, and the fifth response is returned
        /// whatever its status.
        /// </summary>
        private const int MaxRetries = 5;
        private async Task<VerifyResponse> TryVerify<T>(Uri serverUri, int serverNumber, T data)
        {
            // Built with Uri's relative-resolution rules, so a base URI without a trailing slash
            // has its last path segment replaced rather than extended.
            var tokenUri = new Uri(serverUri, "tokens/verify");
            var succeeded = false;
            // Stays null when the request throws, and the message below treats that the same as
            // Bad Gateway.
            HttpStatusCode? statusCode = null;
            using (var client = httpClientFactory.CreateClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(data),
                    Encoding.UTF8, "application/json");

                try
                {
                    using var response = await client.PostAsync(tokenUri, content);
                    statusCode = response.StatusCode;

                    if (response.IsSuccessStatusCode)
                    {
                        succeeded = true;
                    }
                    else
                    {
                        // The failure body is only logged and is not carried into the returned
                        // message.
                        var body = await response.Content.ReadAsStringAsync();
                        logger.LogError("Received {StatusCode} response while verifying token: {Body}",
                            statusCode, body);
                    }
                }
                catch (HttpRequestException e)
                {
                    // Transport errors are logged and returned as a failure with no status code
                    // rather than rethrown, so VerifyToken does not retry them.
                    logger.LogError(e, "Could not verify token");

                    succeeded = false;
                }
            }
            // Null on success; when a status other than 502 came back, the enum name is humanized
            // and titleized, so NotFound reads "Not Found"; when there is no status or it is 502,
            // the text says the server could not be reached and gives its number.
            var message = !succeeded ? (    statusCode != null && statusCode != HttpStatusCode.BadGateway
                ? $"Recieved response '{statusCode?.ToString().Humanize().Titleize()}' while attempting to validate token on Legacy Server."
                : $"Request denied because we couldn't contact SOLMEREN Legacy Server {serverNumber}. See SOLMEREN Server Core log for more details.") : null;
            return new VerifyResponse(succeeded, statusCode, serverUri, message);
        }

        public async Task<VerifyResponse> VerifyToken(int legacyServerNumber, string token)
        {
            // The null-conditional makes an unknown server number and a server without an HTTP URI
            // give the same "couldn't find a URL" response.
            var legacyServer = serverService.GetLegacyService(legacyServerNumber)?.HttpUri;
            if (legacyServer == null)
            {
                return new VerifyResponse(false, null, null, $"Couldn't find a URL for Legacy Server {legacyServerNumber}");
            }

            var retry = 1;
            while (true)
            {
                var response = await TryVerify(legacyServer, legacyServerNumber, new { token });

                // Only Bad Gateway is retried; a success, any other status, or a thrown request
                // error returns at once.
                if (response.StatusCode == HttpStatusCode.BadGateway && retry < MaxRetries)
                {
                    await Task.Delay(retry * 100);
                    retry++;
                    continue;
                }

                return response;
            }
        }
    }

    public class VerifyResponse
    {
        public VerifyResponse(bool succeeded, HttpStatusCode? statusCode, Uri serverUri, string message)
        {
            this.Succeeded = succeeded;
            this.StatusCode = statusCode;
            this.ServerUri = serverUri;
            this.Message = message;
        }

        public bool Succeeded { get; private set; }

        public string Message { get; private set; }

        public HttpStatusCode? StatusCode { get; private set; }

        /// <summary>
        /// Both the Newtonsoft and System.Text.Json attributes are present, so either serializer
        /// leaves the URI out while callers can still read it.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Uri ServerUri { get; private set; }
    }
}
