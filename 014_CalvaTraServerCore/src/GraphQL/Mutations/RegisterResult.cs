/*
 * Holds a registration mutation's outcome; RegisterAsync sets Jwt only when asked to sign in, and
 * Errors only on failure.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public class RegisterResult
	{
		public RegisterResult(bool success = false, string jwt = null, string message = null, string[] errors = null)
		{
			this.Jwt = jwt;
			this.Message = message;
			this.Success = success;
			this.Errors = errors;
		}

		public string[] Errors { get; set; }
		public string Jwt { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
	}
}
