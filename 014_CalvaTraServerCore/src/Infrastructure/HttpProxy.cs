/*
 * Adapts a proxy-style call to YARP's IHttpForwarder. ProxyAsync turns the optional request
 * timeout into the forwarder's activity timeout. It then forwards the current request to
 * destinationPrefix through the given client, using a transformer built for that call. The
 * transformer applies the default request transforms, then removes the body when the caller's
 * predicate says not to send it. With null options, the forwarder's default timeout applies and
 * the body is always forwarded.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Yarp.ReverseProxy.Forwarder;

// Microsoft.ReverseProxy's early proxy API, which ClientController calls, over its successor
// Yarp.ReverseProxy's IHttpForwarder.
namespace Microsoft.ReverseProxy.Service.Proxy
{
    public class RequestProxyOptions
    {
        public TimeSpan? RequestTimeout { get; set; }
        public Func<HttpRequest, bool> ShouldSendRequestContent { get; set; }
    }

    public interface IHttpProxy
    {
        Task ProxyAsync(HttpContext context, string destinationPrefix, HttpMessageInvoker httpClient, RequestProxyOptions proxyOptions);
    }

    public class HttpProxy : IHttpProxy
    {
        private readonly IHttpForwarder forwarder;

        public HttpProxy(IHttpForwarder forwarder)
        {
            this.forwarder = forwarder;
        }

        public async Task ProxyAsync(HttpContext context, string destinationPrefix, HttpMessageInvoker httpClient, RequestProxyOptions proxyOptions)
        {
            // ActivityTimeout limits how long the request may stay idle between operations, not
            // its total duration.
            var config = new ForwarderRequestConfig { ActivityTimeout = proxyOptions?.RequestTimeout };
            await forwarder.SendAsync(context, destinationPrefix, httpClient, config, new ContentTransformer(proxyOptions));
        }

        private class ContentTransformer : HttpTransformer
        {
            private readonly RequestProxyOptions options;

            public ContentTransformer(RequestProxyOptions options)
            {
                this.options = options;
            }

            public override async ValueTask TransformRequestAsync(HttpContext httpContext, HttpRequestMessage proxyRequest, string destinationPrefix, System.Threading.CancellationToken cancellationToken)
            {
                // The default transforms run first, so the outgoing request is fully prepared
                // before its content may be removed.
                await base.TransformRequestAsync(httpContext, proxyRequest, destinationPrefix, cancellationToken);
                if (options?.ShouldSendRequestContent != null && !options.ShouldSendRequestContent(httpContext.Request))
                {
                    // The proxied request then goes out with no body, and the incoming body is
                    // left unread.
                    proxyRequest.Content = null;
                }
            }
        }
    }
}
