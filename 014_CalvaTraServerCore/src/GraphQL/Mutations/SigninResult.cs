/*
 * Sign-in outcome: success carries the issued token in Jwt with no Message; failure carries only
 * Message.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public class SigninResult
	{
		public SigninResult(bool success = false, string jwt = null, string message = null)
		{
			this.Jwt = jwt;
			this.Message = message;
			this.Success = success;
		}

		public string Jwt { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
	}
}
