// Stand-in for the Pigeon HTTP server library (namespaces Pigeon and Pigeon.Server) that the HTTP
// plug-in (005) uses: only the members it calls, served by Kestrel. A request is raised as an
// event and answered when the handler calls Send, from any thread and at any later time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.Logging;

namespace Pigeon
{
}

namespace Pigeon.Server
{
    public class HttpServer : IDisposable
    {
        private readonly Func<X509Certificate2> certificateProvider;
        private readonly SslProtocols protocols;
        private WebApplication app;

        /// <summary>
        /// The provider gives null for plain HTTP, or the certificate for each TLS handshake.
        /// </summary>
        public HttpServer(Func<X509Certificate2> certificateProvider, SslProtocols protocols)
        {
            this.certificateProvider = certificateProvider;
            this.protocols = protocols;
        }

        public event EventHandler<ServerRequestEventArgs> Request;

        public void Listen(IPEndPoint endPoint)
        {
            var https = certificateProvider() != null;

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0], ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options =>
            {
                options.Limits.MaxRequestBodySize = null;
                options.Listen(endPoint, listen =>
                {
                    if (https)
                    {
                        listen.UseHttps(new HttpsConnectionAdapterOptions
                        {
                            SslProtocols = protocols,
                            ServerCertificateSelector = (connection, name) => certificateProvider()
                        });
                    }
                });
            });

            app = builder.Build();
            app.Run(HandleAsync);
            app.StartAsync().GetAwaiter().GetResult();
        }

        private async Task HandleAsync(HttpContext context)
        {
            byte[] body = null;
            using (var buffer = new MemoryStream())
            {
                await context.Request.Body.CopyToAsync(buffer, context.RequestAborted);
                if (buffer.Length > 0)
                    body = buffer.ToArray();
            }

            var request = new ServerRequest(context, body);
            try
            {
                Request?.Invoke(this, new ServerRequestEventArgs(request));
            }
            catch (Exception)
            {
                request.Send(500);
            }

            ServerResponse response;
            try
            {
                response = await request.Response.WaitAsync(context.RequestAborted);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            await response.WriteAsync(context);
        }

        public void Dispose()
        {
            if (app != null)
            {
                app.StopAsync().GetAwaiter().GetResult();
                ((IDisposable)app).Dispose();
                app = null;
            }
        }
    }

    public class ServerRequestEventArgs : EventArgs
    {
        public ServerRequestEventArgs(ServerRequest request)
        {
            Request = request;
        }

        public ServerRequest Request { get; private set; }
    }

    public class ServerRequest
    {
        private readonly TaskCompletionSource<ServerResponse> response = new TaskCompletionSource<ServerResponse>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal ServerRequest(HttpContext context, byte[] body)
        {
            Method = context.Request.Method;
            // The path as sent, still encoded, without the query.
            var target = context.Features.Get<IHttpRequestFeature>()?.RawTarget ?? context.Request.Path.Value;
            var query = target.IndexOf('?');
            Path = query < 0 ? target : target.Substring(0, query);

            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var pair in context.Request.Query)
                values[pair.Key] = pair.Value.ToString();
            Query = values;

            var headers = new List<KeyValuePair<string, string>>();
            foreach (var header in context.Request.Headers)
                headers.Add(new KeyValuePair<string, string>(header.Key, header.Value.ToString()));
            RequestHeaders = headers;

            RequestBody = body;
            Cancel = context.RequestAborted;
        }

        public string Method { get; private set; }
        public string Path { get; private set; }
        public IDictionary<string, string> Query { get; private set; }
        public IEnumerable<KeyValuePair<string, string>> RequestHeaders { get; private set; }
        public ResponseHeaderCollection ResponseHeaders { get; } = new ResponseHeaderCollection();
        public byte[] RequestBody { get; private set; }
        public CancellationToken Cancel { get; private set; }

        internal Task<ServerResponse> Response { get { return response.Task; } }

        public void Send(int statusCode)
        {
            Complete(new ServerResponse(statusCode, ResponseHeaders, null, null));
        }

        public void Send(int statusCode, byte[] data)
        {
            Complete(new ServerResponse(statusCode, ResponseHeaders, data, null));
        }

        /// <summary>
        /// The stream is sent and then disposed.
        /// </summary>
        public void Send(int statusCode, Stream data)
        {
            if (!Complete(new ServerResponse(statusCode, ResponseHeaders, null, data)))
                data.Dispose();
        }

        private bool Complete(ServerResponse value)
        {
            return response.TrySetResult(value);
        }
    }

    public class ResponseHeaderCollection : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string name]
        {
            get { return headers.TryGetValue(name, out var value) ? value : null; }
            set { lock (headers) headers[name] = value; }
        }

        internal Dictionary<string, string> Snapshot()
        {
            lock (headers)
                return new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return Snapshot().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    internal class ServerResponse
    {
        private readonly int statusCode;
        private readonly Dictionary<string, string> headers;
        private readonly byte[] data;
        private readonly Stream stream;

        public ServerResponse(int statusCode, ResponseHeaderCollection headers, byte[] data, Stream stream)
        {
            this.statusCode = statusCode;
            this.headers = headers.Snapshot();
            this.data = data;
            this.stream = stream;
        }

        public async Task WriteAsync(HttpContext context)
        {
            var response = context.Response;
            response.StatusCode = statusCode;
            foreach (var header in headers)
            {
                if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                    continue;
                response.Headers[header.Key] = header.Value;
            }

            try
            {
                if (data != null)
                {
                    response.ContentLength = data.Length;
                    await response.Body.WriteAsync(data, 0, data.Length, context.RequestAborted);
                }
                else if (stream != null)
                {
                    if (stream.CanSeek)
                        response.ContentLength = stream.Length - stream.Position;
                    await stream.CopyToAsync(response.Body, context.RequestAborted);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                stream?.Dispose();
            }
        }
    }
}
