/*
 * Rewrites short-link requests before later middleware sees them. A path of /s/ followed by an
 * alphanumeric token is looked up through ShortLinksService. A live link replaces the request path
 * and query and records its CompanyId in HttpContext.Items. An unknown or expired token sends the
 * request to /NotFound with no query. Every request then passes to the next delegate.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Services
{
    public class ShortLinksMiddleware
    {
        public const string Prefix = "/s/";

        private readonly RequestDelegate next;

        public ShortLinksMiddleware(RequestDelegate next)
        {
            this.next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var shortLinkId = GetShortLinkId(context.Request.Path);
            if (shortLinkId != null)
            {
                var service = context.RequestServices.GetRequiredService<ShortLinksService>();

                var link = await service.GetByIdAsync(shortLinkId, false);
                if (link != null)
                    context.Items.Add("CompanyId", link.CompanyId);
                context.Request.Path = link == null ? "/NotFound" : link.Path;
                context.Request.QueryString = link == null || string.IsNullOrEmpty(link.Query)
                    ? QueryString.Empty
                    : new QueryString(link.Query);
            }

            await next(context);
        }

        private static string GetShortLinkId(string path)
        {
            // Only paths exactly 13 characters long can qualify: the 3-character prefix plus a
            // 10-character token.
            if (path.Length != ShortLinksService.TokenLength + Prefix.Length)
            {
                return null;
            }
            if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // Each token character must be an ASCII letter or digit, the same alphabet
            // GenerateRandomId draws from.
            for (int i = Prefix.Length; i < path.Length; i++)
            {
                char c = path[i];
                if (c < 'a' || c > 'z')
                {
                    if (c < 'A' || c > 'Z')
                    {
                        if (c < '0' || c > '9')
                        {
                            return null;
                        }
                    }
                }
            }

            return path[Prefix.Length..];
        }
    }
}
