namespace CalvaTra.Server.Core.GraphQL.Queries.Users
{
    /// <summary>Whether a user is a system administrator.</summary>
    public class UserSystemAdmin
    {
        public string Id { get; set; }
        public bool SystemAdmin { get; set; }
    }
}
