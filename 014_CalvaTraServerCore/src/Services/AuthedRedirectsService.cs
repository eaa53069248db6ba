using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using CalvaTra.Server.Core.Data.Models.AuthedRequests;
using Microsoft.AspNetCore.WebUtilities;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// One-time links that the legacy server hands to its users: each opens the web application
    /// signed in as the user, in the company, at the stored URL. They live in memory (their data
    /// is any object) and expire after a short time.
    /// </summary>
    public class AuthedRedirectsService
    {
        public static readonly TimeSpan Expiration = TimeSpan.FromMinutes(2);

        private readonly ConcurrentDictionary<string, AuthedRedirect> redirects = new ConcurrentDictionary<string, AuthedRedirect>();

        public AuthedRedirect Add(string url, string username, string companyId, object data = null)
        {
            foreach (var expired in redirects.Values.Where(r => r.Expires < DateTime.UtcNow).ToList())
            {
                redirects.TryRemove(expired.Id, out _);
            }

            var redirect = new AuthedRedirect
            {
                Id = WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(32)),
                Expires = DateTime.UtcNow + Expiration,
                Url = url,
                Username = username,
                CompanyId = companyId,
                Data = data
            };
            redirects[redirect.Id] = redirect;
            return redirect;
        }

        /// <summary>
        /// Takes the redirect out (each is used once); null when unknown or expired.
        /// </summary>
        public AuthedRedirect Take(string id)
        {
            if (id == null || !redirects.TryRemove(id, out var redirect))
                return null;
            return redirect.Expires < DateTime.UtcNow ? null : redirect;
        }
    }
}
