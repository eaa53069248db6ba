/*
 * Names the requesting user and the user whose roles are to be edited.
 */
namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class UserTokenRequest
    {
        public string Username { get; set; }
        public string EditUsername { get; set; }
    }
}
