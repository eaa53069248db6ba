/*
 * Input for updating a user, where Id and Username default to empty strings and the email, phone
 * number and default company may be left null.
 */
using CalvaTra.Server.Core.Services.Models;
using HotChocolate.Types;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Users.Inputs
{
    public class UserUpdateInput
    {
        public string Id { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string? Email { get; set; }
        public string? PhoneNumber { get; set; }
        public string? DefaultCompanyId { get; set; }
    }
}
