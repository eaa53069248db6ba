/*
 * Calls one Plaid endpoint over the injected HttpClient. PlaidOptions is read once from IOptions
 * when the service is built. ExchangeTokenAsync posts the configured client id and secret with the
 * public token as JSON, then reads the access token back from the JSON reply.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace CalvaTra.Server.Data.Services
{
    /// <summary>
    /// Plaid's API: client id, secret and address ("Plaid" settings).
    /// </summary>
    public class PlaidOptions
    {
        /// <summary>
        /// Base address for the endpoint. It is resolved as a Uri base, so a path that should be
        /// kept must end in '/', or its last segment is replaced by the endpoint path.
        /// </summary>
        public string Url { get; set; }
        public string ClientId { get; set; }
        public string Secret { get; set; }
    }

    /// <summary>
    /// Exchanges the public token Plaid Link hands the browser for the item's permanent access token,
    /// through Plaid's /item/public_token/exchange.
    /// </summary>
    public class PlaidService
    {
        private readonly HttpClient client;
        private readonly PlaidOptions options;

        public PlaidService(HttpClient client, IOptions<PlaidOptions> options)
        {
            this.client = client;
            this.options = options.Value;
        }

        public async Task<string> ExchangeTokenAsync(string publicToken)
        {
            // The request body carries the credentials in snake_case fields. The secret travels in
            // the body, not in a header.
            var response = await client.PostAsJsonAsync(new Uri(new Uri(options.Url), "item/public_token/exchange"), new ExchangeRequest
            {
                ClientId = options.ClientId,
                Secret = options.Secret,
                PublicToken = publicToken
            });
            // Any non-success status throws HttpRequestException, so the caller never sees a token
            // parsed from an error body.
            response.EnsureSuccessStatusCode();
            var exchange = await response.Content.ReadFromJsonAsync<ExchangeResponse>();
            return exchange.AccessToken;
        }

        /// <summary>
        /// The JsonPropertyName attributes give the snake_case names Plaid expects. The C# property
        /// names are not sent.
        /// </summary>
        private class ExchangeRequest
        {
            [JsonPropertyName("client_id")] public string ClientId { get; set; }
            [JsonPropertyName("secret")] public string Secret { get; set; }
            [JsonPropertyName("public_token")] public string PublicToken { get; set; }
        }

        private class ExchangeResponse
        {
            [JsonPropertyName("access_token")] public string AccessToken { get; set; }
            [JsonPropertyName("item_id")] public string ItemId { get; set; }
        }
    }
}
