// Stand-in for Plaid's API (the calls PlaidService makes): a public token made for a client through the sandbox
// call is exchanged, once, for an access token of a new item; any other token is refused as Plaid refuses it.
using System;
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CalvaTra.Stubs.ExternalServices
{
    public class PlaidRequest
    {
        [JsonPropertyName("client_id")] public string ClientId { get; set; }
        [JsonPropertyName("secret")] public string Secret { get; set; }
        [JsonPropertyName("institution_id")] public string InstitutionId { get; set; }
        [JsonPropertyName("public_token")] public string PublicToken { get; set; }
    }

    public static class PlaidRoutes
    {
        public static void Map(RouteGroupBuilder group)
        {
            // public token -> the client it was made for
            var publicTokens = new ConcurrentDictionary<string, string>();

            group.MapPost("/sandbox/public_token/create", (PlaidRequest request) =>
            {
                if (string.IsNullOrEmpty(request.ClientId) || string.IsNullOrEmpty(request.Secret))
                    return Error("INVALID_API_KEYS", "client_id and secret are required");
                var token = "public-sandbox-" + Guid.NewGuid();
                publicTokens[token] = request.ClientId;
                return Results.Json(new { public_token = token, request_id = Guid.NewGuid().ToString("N") });
            });

            group.MapPost("/item/public_token/exchange", (PlaidRequest request) =>
            {
                if (request.PublicToken == null || !publicTokens.TryRemove(request.PublicToken, out var clientId) || clientId != request.ClientId)
                    return Error("INVALID_PUBLIC_TOKEN", "provided public token is in an invalid format or expired");
                return Results.Json(new { access_token = "access-sandbox-" + Guid.NewGuid(), item_id = Guid.NewGuid().ToString("N"), request_id = Guid.NewGuid().ToString("N") });
            });
        }

        private static IResult Error(string code, string message) =>
            Results.Json(new { error_type = "INVALID_INPUT", error_code = code, error_message = message }, statusCode: 400);
    }
}
