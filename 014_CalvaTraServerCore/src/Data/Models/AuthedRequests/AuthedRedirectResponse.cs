/*
 * Reply carrying a redirect's expiry and the URL to follow it.
 */
using System;

namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class AuthedRedirectResponse
    {
        public DateTime Expires { get; set; }
        public string Url { get; set; }
    }
}
