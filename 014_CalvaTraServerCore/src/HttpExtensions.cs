/*
 * Reads request-scoped values from an ASP.NET Core request: the company id, taken from a fixed
 * order of sources, the cookie that carries it forward, integer and string header values, the
 * legacy server number and the current user. Integer header reads never throw. A missing or
 * malformed header reads as 0, so HasHeaderInt is the only way to tell a missing header from a
 * real zero.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace CalvaTra.Server.Core
{
    /// <summary>
    /// Reads the company, the legacy server and other values that travel with a request.
    /// </summary>
    public static class HttpExtensions
    {
        /// <summary>
        /// One name serves as the HttpContext.Items key, the header name and the cookie name. The
        /// query string is read under "companyId".
        /// </summary>
        public const string CompanyIdKey = "CompanyId";

        public static bool HasCompanyId(this HttpRequest request)
        {
            return !string.IsNullOrWhiteSpace(request.GetCompanyId());
        }

        /// <summary>
        /// The company id, from (in order) the short link that was followed, the "CompanyId" header,
        /// the company cookie and the "companyId" query value.
        /// </summary>
        public static string GetCompanyId(this HttpRequest request)
        {
            // At each step a whitespace-only value counts as absent and falls through to the next
            // source. An Items entry that is not a string is ignored.
            if (request.HttpContext.Items.TryGetValue(CompanyIdKey, out var item) && item is string fromItems && !string.IsNullOrWhiteSpace(fromItems))
                return fromItems;
            // If the header is sent more than once, the StringValues conversion joins the values
            // with commas.
            string fromHeader = request.Headers[CompanyIdKey];
            if (!string.IsNullOrWhiteSpace(fromHeader))
                return fromHeader;
            if (request.Cookies.TryGetValue(CompanyIdKey, out var fromCookie) && !string.IsNullOrWhiteSpace(fromCookie))
                return fromCookie;
            string fromQuery = request.Query["companyId"];
            // Returns null, never an empty or whitespace string, when no source has a value.
            return string.IsNullOrWhiteSpace(fromQuery) ? null : fromQuery;
        }

        public static void AppendCompanyIdCookie(this HttpResponse response, string companyId)
        {
            // HttpOnly is off, so browser script can read the cookie. Lax sends it on top-level
            // navigations but not on cross-site subrequests. IsEssential lets it be set even
            // without cookie consent.
            response.Cookies.Append(CompanyIdKey, companyId, new CookieOptions { HttpOnly = false, IsEssential = true, SameSite = SameSiteMode.Lax });
        }

        public static bool HasHeaderInt(this HttpRequest request, string header)
        {
            return int.TryParse(request.Headers[header], out _);
        }

        public static int GetHeaderInt(this HttpRequest request, string header)
        {
            // The TryParse result is discarded, so a failed parse leaves value at 0. For example,
            // a header of "abc", or no header at all, returns 0.
            int.TryParse(request.Headers[header], out var value);
            return value;
        }

        public static string GetHeaderString(this HttpRequest request, string header)
        {
            return request.Headers[header];
        }

        public static int GetLegacyServerNumber(this HttpRequest request)
        {
            // 0 when the header is missing or is not an integer.
            return request.GetHeaderInt("LegacyServerNumber");
        }

        public static ClaimsPrincipal GetUser(this IHttpContextAccessor accessor)
        {
            // Null when there is no current HttpContext, for example outside a request.
            return accessor.HttpContext?.User;
        }
    }
}
