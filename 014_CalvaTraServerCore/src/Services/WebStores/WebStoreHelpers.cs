/*
 * Reads the web store id from the current user's WebStoreId claim.
 */
using CalvaTra.Server.Core.Extensions;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;

namespace CalvaTra.Server.Core.Services.WebStores
{
    public static class WebStoreHelpers
    {
        public static Guid? GetWebStoreId(this IHttpContextAccessor accessor)
        {
            var webStoreId = accessor.GetUser().Claims.FirstOrDefault(c => c.Type == "WebStoreId")?.Value;

            if (webStoreId == null) return null;
            // Without the claim the result is null. An unparsable value yields Guid.Empty, the
            // default that TryParse leaves in id.
            Guid.TryParse(webStoreId, out var id);
            return id;
            
        }
    }
}
