/*
 * Serves the browser client for a company and brokers its sessions with that company's legacy
 * server. Static files are proxied from a per-company address held in configuration. Connect,
 * close, input and poll calls go to the legacy server that the server manager maps to the
 * request's company id. Connect builds a JSON request from the signed-in user's name, their user
 * number and every user number in the company database, then relays the legacy reply. A failed
 * legacy reply is copied straight into this response, and an empty result then keeps MVC from
 * writing over it.
 */
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.LegacyServers;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.ReverseProxy.Service.Proxy;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Controllers
{
    [ApiController]
    [EnableCors("Client")]
    public class ClientController : Controller
    {
        private readonly ServerManagerService serverManager;
        private readonly CompaniesService companies;
        private readonly TokenVerificationService tokens;
        private readonly IHttpClientFactory clientFactory;
        private readonly SignInManager<User> signInManager;
        private readonly ApplicationDbContext applicationDb;
        private readonly CompanyDbContext companyDb;
        private readonly IHttpProxy proxy;
        private readonly IHttpMessageHandlerFactory httpMessageHandlerFactory;
        private readonly IConfiguration configuration;

        /// <summary>
        /// Static files are fetched with a short timeout, and the incoming request body is never
        /// forwarded.
        /// </summary>
        static readonly RequestProxyOptions staticFileProxyOptions = new RequestProxyOptions
        {
            RequestTimeout = TimeSpan.FromSeconds(10),
            ShouldSendRequestContent = (r) => false
        };

        /// <summary>
        /// Legacy session traffic forwards the request body, because input and poll calls are
        /// posts, and allows up to a minute.
        /// </summary>
        static readonly RequestProxyOptions legacyServerProxyOptions = new RequestProxyOptions
        {
            RequestTimeout = TimeSpan.FromSeconds(60),
            ShouldSendRequestContent = (_) => true
        };

        public ClientController(
            ServerManagerService serverManager,
            TokenVerificationService tokens,
            IHttpClientFactory clientFactory,
            SignInManager<User> signInManager,
            ApplicationDbContext applicationDb,
            CompanyDbContext companyDb,
            IHttpProxy proxy,
            IHttpMessageHandlerFactory httpMessageHandlerFactory,
            IConfiguration configuration,
            CompaniesService companies
            )
        {
            this.serverManager = serverManager;
            this.tokens = tokens;
            this.clientFactory = clientFactory;
            this.signInManager = signInManager;
            this.applicationDb = applicationDb;
            this.companyDb = companyDb;
            this.proxy = proxy;
            this.httpMessageHandlerFactory = httpMessageHandlerFactory;
            this.configuration = configuration;
            this.companies = companies;
        }

        [HttpGet("/client/user")]
        public IActionResult GetClientUser()
        {
            // The name comes from the authenticated identity; Connect sends its upper-cased form
            // to the legacy server.
            return Json(new { userName = User.Identity.Name });
        }

        /// <summary>
        /// Catch-all for everything under /client. Literal routes such as /client/user take
        /// precedence, and because the catch-all may be empty it also matches the bare /client
        /// path.
        /// </summary>
        [HttpGet("/client/{**rest}")]
        public async Task<IActionResult> StaticFiles()
        {
            // A bare /client is redirected to /client/ so that relative links in the served app
            // resolve beneath /client/ instead of the site root.
            if (string.Equals("/client", Request.Path, StringComparison.OrdinalIgnoreCase))
            {
                return Redirect("/client/");
            }
            var handler = httpMessageHandlerFactory.CreateHandler("ClientStaticFiles");
            // Each company has its own app address, keyed as ClientApp: followed by the company
            // id; a company with no entry gets 404.
            var uri = configuration.GetConnectionString("ClientApp:"+Request.GetCompanyId());
            if (string.IsNullOrEmpty(uri))
            {
                return NotFound();
            }
            using (var client = new HttpMessageInvoker(handler))
            {
                // The proxy writes the upstream response straight into HttpContext, so the action
                // returns an empty result afterwards.
                await proxy.ProxyAsync(HttpContext, uri, client, staticFileProxyOptions);
            }

            return new EmptyResult();
        }

        [HttpPost("/client/")]
        public async Task<IActionResult> Connect([FromBody] ConnectionParams data)
        {
            var client = clientFactory.CreateClient();

            var uri = GetServerUri();
            if (uri == null)
            {
                return NotFound();
            }
            uri = new Uri(uri, "client");

            // Upper-casing here and on Id in the query below makes the credential lookup
            // case-insensitive.
            var userName = User.Identity.Name.ToUpper();

            int? userNumber = null;

            var company = await companies.GetFromRequestAsync(Request);

            // Only credentials with a non-empty UserNumber count; a value that is not an integer
            // leaves userNumber null rather than failing the request.
            var rawNumber = await companyDb.UserCredential.Where(u => u.Id.ToUpper() == userName && u.UserNumber != null && u.UserNumber != "").Select(u => u.UserNumber).FirstOrDefaultAsync();
            if (rawNumber != null && int.TryParse(rawNumber, out var parsedNumber))
            {
                userNumber = parsedNumber;
            }

            // Every numbered user in the company database, the caller included, is sent as
            // ExcludeUsers. All numbers are loaded into memory first; entries that fail to parse
            // become -1 and are filtered out, so "5", "x", "12" yields [5, 12].
            var parsedNumbers = (await companyDb.UserCredential.Where(u => u.UserNumber != null && u.UserNumber != "").Select(u => u.UserNumber).ToListAsync())
                    .Select(num => int.TryParse(num, out int n) ? n : -1)
                    .Where(num => num >= 0).ToArray();

            // Newtonsoft writes the property names as declared, so the legacy server receives
            // ApiToken, UserId and so on; a fresh API token is created for each connect.
            var connectRequest = new LegacyConnectRequest
            {
                ApiToken = tokens.CreateToken(),
                UserId = userName,
                Replace = data.Replace,
                UserNumber = userNumber,
                ExcludeUsers = parsedNumbers,
                CompanyNumber = company.Number
            };

            var requestContent = new StringContent
                (JsonConvert.SerializeObject(connectRequest), Encoding.UTF8, "application/json");

            using var response = await client.PostAsync(uri, requestContent);
            // On failure the legacy status, content type, length and body are relayed unchanged,
            // and the empty result stops MVC from adding its own output.
            if (!response.IsSuccessStatusCode)
            {
                await CopyResponse(response);
                return new EmptyResult();
            }

            // Id is marked Required.Always, so a success reply without an id makes deserialization
            // throw.
            var data2 = JsonConvert
                .DeserializeObject<ConnectionResponse>(await response.Content.ReadAsStringAsync());

            //This is important, since the browser isn't going to just "open" more than one
            //websocket to the same address if we're using the same client app
            //we need to vary that address depending on the session it's connecting to.
            var companyId = Request.GetCompanyId();
            Response.Headers.Add("CompanyId", companyId);

            // The reply repeats the legacy id and user number but takes UserName from the local
            // identity in its original casing.
            return Json(new ConnectionResponse
            {
                Id = data2.Id,
                User = data2.User,
                UserName = User.Identity.Name
            });
        }

        [HttpPost("/client/{id}/close")]
        public async Task<IActionResult> Close(string id, [FromBody] DisconnectParams data)
        {
            //if we are logging out, do that
            if (data.Logout)
            {
                // Sign-out happens before the server lookup, so a logout still takes effect when
                // the company has no legacy server and 404 is returned.
                await signInManager.SignOutAsync();
            }

            var uri = GetServerUri();
            if (uri == null)
            {
                return NotFound();
            }
            // The id is escaped so that characters such as / or ? stay inside one path segment;
            // the post carries no body.
            var rawRequest = new HttpRequestMessage(HttpMethod.Post, new Uri(uri, "client/" + Uri.EscapeDataString(id) + "/close"));

            var client = clientFactory.CreateClient();

            // ResponseHeadersRead lets CopyResponse stream the body instead of buffering it, and
            // RequestAborted cancels the call if the browser disconnects.
            var response = await client.SendAsync(rawRequest, HttpCompletionOption.ResponseHeadersRead, HttpContext.RequestAborted);

            await CopyResponse(response);
            return new EmptyResult();
        }

        /// <summary>
        /// Handles both Polling mode and Input mode, in legacy that's /client/$id/input or /client/$id/poll
        /// </summary>
        [HttpPost("/client/{id}/input")]
        [HttpPost("/client/{id}/poll")]
        public async Task<IActionResult> Input()
        {
            // The legacy server address is only a destination prefix. The proxy appends the
            // incoming path and query, so /client/{id}/poll reaches the same path on the legacy
            // server.
            var handler = httpMessageHandlerFactory.CreateHandler("ClientLegacyServerProxy");

            var uri = GetServerUri();
            if (uri == null)
            {
                return NotFound();
            }
            using (var client = new HttpMessageInvoker(handler))
            {
                await proxy.ProxyAsync(HttpContext, uri.ToString(), client, legacyServerProxyOptions);
            }

            return new EmptyResult();
        }

        /// <summary>
        /// Copy a response, setting the error status code and copying headers and status.
        /// </summary>
        private async Task CopyResponse(HttpResponseMessage response)
        {
            // Copy the response statuscode to our response
            Response.StatusCode = (int)response.StatusCode;

            // Only the content type and length are taken from the upstream content headers; a null
            // ContentLength leaves the length unset.
            HttpContentHeaders responseHeaders = response.Content.Headers;
            if (responseHeaders.ContentType != null)
            {
                Response.ContentType = responseHeaders.ContentType.ToString();
            }
            Response.ContentLength = responseHeaders.ContentLength;

            await response.Content.CopyToAsync(Response.Body);
        }

        private Uri GetServerUri()
        {
            // Null when the server manager has no legacy service for this company id; every caller
            // turns that into 404.
            var service = serverManager.GetLegacyService(Request.GetCompanyId());
            return service?.HttpUri;
        }

        public class ConnectionParams
        {
            public string Replace { get; set; }
        }

        public class DisconnectParams
        {
            public bool Logout { get; set; }
        }

        public class LegacyConnectRequest
        {
            public string ApiToken { get; set; }
            public string UserId { get; set; }
            /// <summary>
            /// Null when the caller has no usable user number.
            /// </summary>
            public int? UserNumber { get; set; }
            public int[] ExcludeUsers { get; set; }
            public string Replace { get; set; }
            public int? CompanyNumber { get; set; }
        }

        class ConnectionResponse
        {
            [JsonProperty("id", Required = Required.Always)]
            public string Id { get; set; }

            /// <summary>
            /// Optional in the legacy reply, unlike id.
            /// </summary>
            [JsonProperty("user")]
            public int? User { get; set; }

            [JsonProperty("userName")]
            public string UserName { get; set; }

        }
    }
}
