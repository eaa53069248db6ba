/*
 * Runs an HTTP or HTTPS endpoint configured from application settings and sends each request to an
 * injected handler chosen by method and path. The constructor builds an ordered route table.
 * Startup reads the settings, optionally loads a certificate and watches its file, then creates
 * the server, whose Request event feeds HandleRequest. HandleRequest walks the routes in
 * registration order and runs the first one whose method and anchored path pattern both match,
 * passing the regex match so handlers can read captured values such as the hex session id in group
 * 1. GET requests that match no route fall back to a static directory or a proxy URL, and that
 * work runs on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.HttpProtocol.Handlers;
using CalvaTra.Server.Interfaces;
using Pigeon.Server;
using IPlugin = CalvaTra.Server.Interfaces.IPlugin;

namespace CalvaTra.Server.HttpProtocol
{
    /// <summary>
    /// Exported under the IPlugin contract for MEF composition; the [Import] properties below stay
    /// null until the container fills them, and every route handler except the preflight and
    /// fallback ones calls through one of them.
    /// </summary>
    [Export(typeof(IPlugin))]
    class HttpPlugin : IPlugin
    {
        [Import]
        public NewSessionHandler NewSession { get; set; }

        [Import]
        public CloseSessionHandler CloseSession { get; set; }

        [Import]
        public RecordHandler Output { get; set; }

        [Import]
        public InputHandler Input { get; set; }

        [Import]
        public DocsGetHandler DocsGet { get; set; }

        [Import]
        public DocsDirectoryHandler DocsEnumerate { get; set; }

        [Import]
        public DocsPutHandler DocsPut { get; set; }

        [Import]
        public DocsRenameHandler DocsRename { get; set; }

        [Import]
        public DocsDeleteHandler DocsDelete { get; set; }

        [Import]
        public DocsCreateDirectoryHandler DocsCreateDirectory { get; set; }

        [Import]
        public DocsRevealHandler DocsReveal { get; set; }

        [Import]
        public DocsPasteHandler DocsPaste { get; set; }

        [Import]
        public DocumentationHandler Documentation { get; set; }

        [Import]
        public ReportPdfHandler Report { get; set; }

        [Import]
        public VerifyTokenHandler Tokens { get; set; }

        /// <summary>
        /// Lazy defers reading the system proxy settings until the first forwarded request, and
        /// that one instance is reused for every later forwarded request.
        /// </summary>
        private static readonly Lazy<IWebProxy> Proxy = new Lazy<IWebProxy>(WebRequest.GetSystemWebProxy);
        /// <summary>
        /// Shared error bodies: ServerError is sent when the upstream gives no response or its body
        /// cannot be read, and NotFound when a static file cannot be opened.
        /// </summary>
        private static readonly ErrorData ServerError = new ErrorData("error", "Server error");
        private static readonly ErrorData NotFound = new ErrorData("notfound", "Could not find the specified path");

        /// <summary>
        /// Files with these extensions are gzip-compressed in memory before sending; every other
        /// file is streamed uncompressed.
        /// </summary>
        private static readonly string[] CompressTypes = new[] { ".html", ".css", ".js", ".svg" };

        /// <summary>
        /// Lookup ignores case, and any extension missing from this table is sent as
        /// application/octet-stream.
        /// </summary>
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase) {
            { ".txt", "text/plain" },
            { ".css", "text/css" },
            { ".html", "text/html" },
            { ".js", "application/javascript" },
            { ".pdf", "application/pdf" },
            { ".woff", "application/font-woff" },
            { ".ttf", "application/x-font-ttf" },
            { ".otf", "font/opentype" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".bmp", "image/bmp" },
            { ".svg", "image/svg+xml" }
        };

        /// <summary>
        /// Assigned only by Startup and only when a valid port is configured; Shutdown checks it
        /// for null.
        /// </summary>
        private HttpServer server;

        /// <summary>
        /// Always ends in a directory separator so relative Uri resolution appends to it rather
        /// than replacing its last segment; Startup sets at most one of staticDir and proxyUrl, and
        /// the static directory takes precedence.
        /// </summary>
        private Uri staticDir;
        private Uri proxyUrl;

        /// <summary>
        /// A non-null certificatePath marks HTTPS mode for GetCertificate, while certificate may be
        /// set to null by the file watcher when a reload fails.
        /// </summary>
        private FileSystemWatcher certificateWatcher;
        private string certificatePath, certificatePassword;
        private X509Certificate2 certificate;

        /// <summary>
        /// Each entry holds an HTTP method, an anchored regex (null matches any path) and a
        /// handler; the first entry that matches wins.
        /// </summary>
        private List<Tuple<string, Regex, Action<Match, ServerRequest>>> handlers = new List<Tuple<string, Regex, Action<Match, ServerRequest>>>();

        /// <summary>
        /// Registration order is match order: the OPTIONS route with a null pattern takes every
        /// preflight, and the final GET route with a null pattern takes any GET that nothing
        /// earlier claimed, so it has to stay last; other methods that match nothing get a 404.
        /// </summary>
        public HttpPlugin()
        {
            Route("OPTIONS", null, HandleCorsPreflight);
            Route("POST", "/client", HandleConnect);
            // The id segment accepts hex digits only, e.g. /client/1a2B/poll yields "1a2B" in
            // group 1, while /client/xyz/poll matches no route.
            Route("POST", "/client/([a-fA-F0-9]+)/poll", HandleOutput);
            Route("POST", "/client/([a-fA-F0-9]+)/input", HandleInput);
            Route("POST", "/client/([a-fA-F0-9]+)/close", HandleClose);
            Route("GET", "/client/([a-fA-F0-9]+)/docs", HandleGetDoc);
            Route("PUT", "/client/([a-fA-F0-9]+)/docs", HandlePutDoc);
            // Because patterns are anchored, /docs/directory never matches the plain /docs routes,
            // so these routes do not depend on their order relative to each other.
            Route("GET", "/client/([a-fA-F0-9]+)/docs/directory", HandleEnumerateDocs);
            Route("PUT", "/client/([a-fA-F0-9]+)/docs/directory", HandleCreateDirectory);
            Route("PUT", "/client/([a-fA-F0-9]+)/docs/rename", HandleRenameDoc);
            Route("DELETE", "/client/([a-fA-F0-9]+)/docs", HandleDeleteDoc);
            Route("GET", "/client/([a-fA-F0-9]+)/docs/reveal", HandleRevealDoc);
            Route("PUT", "/client/([a-fA-F0-9]+)/docs/paste", HandlePasteDoc);
            Route("GET", "/documentation/([a-zA-Z0-9]+)", HandleDocumentation);
            // Group 2 takes any segment without a raw slash and is unescaped later in
            // HandleReport.
            Route("GET", "/client/([a-fA-F0-9]+)/reports/([^/]+)", HandleReport);
            Route("POST", "/tokens/verify", HandleVerifyToken);
            Route("GET", null, HandleMissing);
        }

        /// <summary>
        /// Returns without creating a server when httpPort is missing or not an integer, which
        /// leaves the plugin inactive.
        /// </summary>
        public void Startup()
        {
            // do nothing if they didn't specify what port to use
            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["httpPort"]))
                return;

            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["httpPort"], out port))
                return;

            var host = ConfigurationManager.AppSettings["httpHost"];
            // With no httpHost, listens on IPAddress.Any; otherwise binds to the first address DNS
            // returns for the host.
            var ip = string.IsNullOrEmpty(host) ? IPAddress.Any : Dns.GetHostAddresses(host)[0];

            var certPath = ConfigurationManager.AppSettings["httpsCertificate"];
            var certPassword = ConfigurationManager.AppSettings["httpsCertificatePassword"];

            var staticPath = ConfigurationManager.AppSettings["httpStaticDir"];
            var proxyHost = ConfigurationManager.AppSettings["httpProxyUrl"];

            // if they specified static files, start serving them up
            if (!string.IsNullOrEmpty(staticPath))
            {
                // Trimming and then appending one separator gives the same base for "www" and
                // "www/", for example a full path ending in "www" followed by one separator.
                var path = Path.GetFullPath(staticPath).TrimEnd(Path.DirectorySeparatorChar);
                staticDir = new Uri(path + Path.DirectorySeparatorChar, UriKind.Absolute);
            }
            else if (!string.IsNullOrEmpty(proxyHost))
            {
                // Used only when no static directory is configured.
                proxyUrl = new Uri(proxyHost, UriKind.Absolute);
            }

            // if they gave us a certificate, start using the https protocol
            if (!string.IsNullOrEmpty(certPath))
            {
                // Made absolute so the watcher's directory and each later reload use the same
                // fixed location.
                certPath = Path.GetFullPath(certPath);
                certificatePath = certPath;
                certificatePassword = certPassword;
                // Loaded right away, so a bad file or password throws out of Startup instead of
                // failing at the first handshake.
                certificate = new X509Certificate2(certPath, certPassword);

                // Watches that single file name in its directory; each Changed event reloads the
                // certificate.
                certificateWatcher = new FileSystemWatcher(Path.GetDirectoryName(certPath), Path.GetFileName(certPath));
                certificateWatcher.Changed += CertificateWatcher_Changed;
                certificateWatcher.EnableRaisingEvents = true;
            }

            // create the server
            server = new HttpServer(GetCertificate, SslProtocols.Tls12);
            // The handler is attached before Listen so that every accepted request reaches
            // HandleRequest.
            server.Request += server_Request;

            // start listening on the specified port
            server.Listen(new IPEndPoint(ip, port));
        }

        /// <summary>
        /// A failed reload, whatever the cause, sets certificate to null, so GetCertificate throws
        /// until a later change loads a valid file.
        /// </summary>
        private void CertificateWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                certificate = new X509Certificate2(certificatePath, certificatePassword);
            }
            catch (Exception)
            {
                certificate = null;
            }
        }

        /// <summary>
        /// Certificate callback for the server: returns null when no certificate path was
        /// configured, throws when one was configured but the last load failed, and otherwise
        /// returns the current certificate.
        /// </summary>
        private X509Certificate2 GetCertificate()
        {
            if (certificatePath == null)
                return null;

            if (certificate == null)
                throw new Exception("Invalid certificate");

            return certificate;
        }

        private void server_Request(object sender, ServerRequestEventArgs e)
        {
            HandleRequest(e.Request);
        }

        public void Shutdown()
        {
            if (server != null)
                server.Dispose();
        }

        /// <summary>
        /// The order matters: the CORS header goes first so every response, 404s included, carries
        /// it, and then routes are tried in table order.
        /// </summary>
        private void HandleRequest(ServerRequest req)
        {
            req.ResponseHeaders["Access-Control-Allow-Origin"] = "*";

            foreach (var handler in handlers)
            {
                // Plain string equality, so the method must match exactly in case; "get" would not
                // match "GET".
                if (req.Method != handler.Item1)
                    continue;

                Match match = null;
                if (handler.Item2 != null)
                {
                    var found = handler.Item2.Match(req.Path);

                    if (found == null || !(match = found).Success)
                        continue;
                }

                // Routes with a null pattern receive a null match; the two handlers registered
                // that way never read it.
                handler.Item3(match, req);
                return;
            }

            HandleNotFound(req);
        }

        private void Route(string method, string pattern, Action<Match, ServerRequest> handler)
        {
            // Anchoring with ^ and $ forces a whole-path match, e.g. "/client" matches only the
            // path /client and not /client/ab/poll; each regex is compiled once, at construction.
            handlers.Add(Tuple.Create(method, pattern == null ? null : new Regex("^" + pattern + "$", RegexOptions.Compiled), handler));
        }

        /// <summary>
        /// Answers every OPTIONS request with 200 and the allowed methods and headers, whatever its
        /// path.
        /// </summary>
        private void HandleCorsPreflight(Match m, ServerRequest req)
        {
            var resp = req.ResponseHeaders;
            resp["Access-Control-Allow-Methods"] = "GET, POST, PUT, DELETE, OPTIONS";
            resp["Access-Control-Allow-Headers"] = "Accept, Origin, Content-Type";
            resp["Access-Control-Max-Age"] = "86400"; // 1 day

            req.Send(200);
        }

        private void HandleConnect(Match m, ServerRequest req)
        {
            NewSession.Process(req);
        }

        private void HandleOutput(Match m, ServerRequest req)
        {
            // get the id
            var id = m.Groups[1].Value;

            Output.Process(id, req, false);
        }

        private void HandleInput(Match m, ServerRequest req)
        {
            // get the id
            var id = m.Groups[1].Value;

            Input.Process(id, req, false);
        }

        private void HandleClose(Match m, ServerRequest req)
        {
            // Group 1 holds the hex session id; session routes pass false as the third argument,
            // whereas the documentation route passes true.
            var id = m.Groups[1].Value;

            CloseSession.Process(id, req, false);
        }

        private void HandleGetDoc(Match m, ServerRequest req)
        {
            // get the id
            var id = m.Groups[1].Value;

            DocsGet.Process(id, req, false);
        }

        private void HandlePutDoc(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsPut.Process(id, req, false);
        }

        private void HandlePasteDoc(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsPaste.Process(id, req, false);
        }

        private void HandleEnumerateDocs(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsEnumerate.Process(id, req, false);
        }

        private void HandleCreateDirectory(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsCreateDirectory.Process(id, req, false);
        }

        private void HandleRenameDoc(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsRename.Process(id, req, false);
        }

        private void HandleRevealDoc(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsReveal.Process(id, req, false);
        }

        private void HandleDeleteDoc(Match m, ServerRequest req)
        {
            var id = m.Groups[1].Value;

            DocsDelete.Process(id, req, false);
        }

        /// <summary>
        /// File and proxy work is queued on the thread pool so the request callback returns without
        /// waiting on disk or network; the plain 404 is sent inline.
        /// </summary>
        private void HandleMissing(Match m, ServerRequest req)
        {
            if (staticDir != null)
                ThreadPool.QueueUserWorkItem(w => HandleStatic(req));
            else if (proxyUrl != null)
                ThreadPool.QueueUserWorkItem(w => HandleProxy(req));
            else
                HandleNotFound(req);
        }

        private void HandleDocumentation(Match m, ServerRequest request)
        {
            // Group 1 here is any run of ASCII letters and digits, not a hex session id.
            var id = m.Groups[1].Value;

            Documentation.Process(id, request, true);
        }

        private void HandleReport(Match m, ServerRequest request)
        {
            var id = m.Groups[1].Value;
            // Percent escapes are decoded, e.g. a segment My%20Report gives the name "My Report".
            var name = Uri.UnescapeDataString(m.Groups[2].Value);

            Report.Process(id, name, request);
        }

        private void HandleVerifyToken(Match m, ServerRequest request)
        {
            Tokens.Process(request);
        }

        /// <summary>
        /// Fallback for unmatched routes and for paths that resolve outside the static directory or
        /// the proxy base.
        /// </summary>
        private void HandleNotFound(ServerRequest req)
        {
            req.SendJson(404, new ErrorData("notfound", "Could not find the resource"));
        }

        private void HandleProxy(ServerRequest req)
        {
            // restrict the request to the proxy url
            var uri = new Uri(proxyUrl, req.Path.TrimStart('/'));
            if (!proxyUrl.IsBaseOf(uri))
            {
                HandleNotFound(req);
                return;
            }

            var proxyReq = (HttpWebRequest)HttpWebRequest.Create(uri);

            // set up the proxy
            proxyReq.Proxy = Proxy.Value;
            // Turning off decompression and redirect following passes the upstream's encoded body
            // and its redirect status and Location header to the client unchanged.
            proxyReq.AutomaticDecompression = DecompressionMethods.None;
            proxyReq.AllowAutoRedirect = false;

            // copy a few known headers manually
            foreach (var header in req.RequestHeaders)
            {
                // Names are upper-cased so matching ignores case; HttpWebRequest requires
                // User-Agent and Accept to be set through properties, and Host, Connection and
                // Transfer-Encoding are left for the outgoing request to manage itself.
                var key = header.Key.ToUpperInvariant();

                if (key == "USER-AGENT")
                    proxyReq.UserAgent = header.Value;
                else if (key == "ACCEPT")
                    proxyReq.Accept = header.Value;
                else if (key != "HOST" && key != "CONNECTION" && key != "TRANSFER-ENCODING")
                {
                    // copy over anything else automatically
                    try
                    {
                        // Other headers that HttpWebRequest will not accept through the indexer
                        // throw ArgumentException and are dropped.
                        proxyReq.Headers[header.Key] = header.Value;
                    }
                    catch (ArgumentException)
                    {
                        // invalid header, skip
                    }
                }
            }

            // send the request
            proxyReq.BeginGetResponse(result =>
            {
                HttpWebResponse resp;

                // send the response
                try
                {
                    resp = (HttpWebResponse)proxyReq.EndGetResponse(result);
                }
                catch (WebException ex)
                {
                    // Upstream error statuses such as 404 or 500 arrive as a WebException carrying
                    // a Response, so they are still relayed; a failure with no Response ends in
                    // the 500 below.
                    resp = (HttpWebResponse)ex.Response;
                }

                if (resp == null)
                {
                    req.SendJson(500, ServerError);
                    return;
                }

                // Copies every upstream response header except Transfer-Encoding.
                foreach (var header in resp.Headers.AllKeys)
                {
                    // the server will break transfer encoding for us
                    if (header.ToUpperInvariant() == "TRANSFER-ENCODING")
                        continue;

                    req.ResponseHeaders[header] = resp.Headers[header];
                }

                var input = resp.GetResponseStream();

                // we should buffer the output if the input isn't seekable
                if (!input.CanSeek)
                {
                    // A non-seekable body is read fully into memory first, so a read failure can
                    // still become a 500 before any status has been sent.
                    using (var buffer = new MemoryStream())
                    using (input)
                    {
                        try
                        {
                            input.CopyTo(buffer);
                        }
                        catch (IOException)
                        {
                            // something happened
                            req.SendJson(500, ServerError);
                            return;
                        }

                        req.Send((int)resp.StatusCode, buffer.ToArray());
                    }
                }
                else
                {
                    // A seekable body is passed straight to Send without buffering.
                    req.Send((int)resp.StatusCode, input);
                }
            }, null);
        }

        private void HandleStatic(ServerRequest req)
        {
            // restrict the request to the static path
            var uri = new Uri(staticDir, req.Path.TrimStart('/'));
            // Same containment check as the proxy path, e.g. /../secret resolves outside staticDir
            // and gets a 404.
            if (!staticDir.IsBaseOf(uri))
            {
                HandleNotFound(req);
                return;
            }

            // LocalPath turns the file URI back into an OS path and decodes escapes such as %20.
            var path = uri.LocalPath;

            // if they give a directory, serve up index.html
            if (Directory.Exists(path))
                path = Path.Combine(path, "index.html");

            Stream input;
            try
            {
                // Any SystemException on open, such as a missing file, denied access or a
                // directory without index.html, becomes a 404 with the NotFound body.
                input = File.OpenRead(path);
            }
            catch (SystemException)
            {
                // no file
                req.SendJson(404, NotFound);
                return;
            }

            // Lower-casing matters for the case-sensitive CompressTypes check, so a file ending in
            // .HTML is compressed as well.
            var ext = Path.GetExtension(path).ToLowerInvariant();

            string mimeType;
            if (!MimeTypes.TryGetValue(ext, out mimeType))
                mimeType = "application/octet-stream";

            req.ResponseHeaders["Content-Type"] = mimeType;

            if (CompressTypes.Contains(ext))
            {
                using (var stream = new MemoryStream())
                {
                    // leaveOpen is true so that disposing the GZipStream writes the gzip trailer
                    // while the MemoryStream stays readable for ToArray after this block ends.
                    using (var gzip = new GZipStream(stream, CompressionMode.Compress, true))
                    {
                        try
                        {
                            input.CopyTo(gzip);
                        }
                        catch (SystemException)
                        {
                            // A read error while compressing closes the file and answers 404
                            // before any header for compression is set.
                            input.Dispose();

                            // something happened
                            HandleNotFound(req);
                            return;
                        }
                    }

                    input.Dispose();

                    // Content-Encoding is set only after compression has fully succeeded.
                    req.ResponseHeaders["Content-Encoding"] = "gzip";

                    req.Send(200, stream.ToArray());
                }
            }
            else
            {
                // Uncompressed types are sent from the open file stream without buffering.
                req.Send(200, input);
            }
        }
    }
}
