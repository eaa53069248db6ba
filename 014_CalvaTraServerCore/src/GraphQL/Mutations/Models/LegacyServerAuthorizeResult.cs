namespace CalvaTra.Server.Core.GraphQL.Mutations.Models
{
    /// <summary>The outcome of legacyServerAuthorize: success, or the error the server gave.</summary>
    public class LegacyServerAuthorizeResult
    {
        public string Error { get; set; }
        public bool Success { get; set; }
    }
}
