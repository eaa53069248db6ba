using HotChocolate;
using Microsoft.AspNetCore.Authorization;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;
using Microsoft.AspNetCore.Identity;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.Extensions.Logging;
using System.Linq;
using CalvaTra.Server.Core.Services;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public partial class Mutations
	{
		#region Signin
		/// <summary>
		/// Signs a user in.
		/// </summary>
		/// <param name="jwtService">The JWT service.</param>
		/// <param name="signInManager">The sign in manager.</param>
		/// <param name="logger">The logger.</param>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="rememberMe">If set to <c>true</c> [remember me].</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "AllowAnonymous")]
		public async Task<SigninResult> Signin([Service] JwtService jwtService, [Service] SignInManager<User> signInManager, [Service] ILogger<Mutations> logger, string username, string password, bool rememberMe = false)
		{
			// Attempt to sign the user in.
			SignInResult result = await signInManager.PasswordSignInAsync(username, password, rememberMe, lockoutOnFailure: true);

			// Handle SignInResult cases.
			switch (result)
			{
				// If signin was a success.
				case SignInResult r when r.Succeeded is true:

					// Log success.
					logger.LogInformation($"User: {username} successfully signed in.");

					// Create a JwtToken and put it in the result.
					string tokenString = await jwtService.IssueAsync(username);

					// Return success.
					return SuccessfulSignin(tokenString);

				// If the user requires two factor authentication, they cannot sign in via graphql mutation.
				case SignInResult r when r.RequiresTwoFactor is true:

					// Log.
					logger.LogInformation($"User: {username} requires 2FA but tried to log in via GraphQL mutation PasswordSignInAsync.");

					// Return fail.
					return FailedSignin("This account requires 2FA which is not supported by this mutation.");

				// If the user account is locked out.
				case SignInResult r when r.IsLockedOut is true:

					// Log.
					logger.LogInformation($"User: {username} has attempted to log in to a locked out account.");

					// Return fail.
					return FailedSignin("Account is locked out.");

				// All other cases.
				default:
					// Log.
					logger.LogInformation($"User: {username} login failed.");

					// Return fail.
					return FailedSignin("Invalid username or password.");
			}
		}

		/// <summary>
		/// Generates a successful signin result.
		/// </summary>
		/// <param name="jwt">The JWT.</param>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		private SigninResult SuccessfulSignin(string jwt, string message = null) => new SigninResult(success: true, jwt);

        /// <summary>
        /// Generates a failed signin result.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        private SigninResult FailedSignin(string message) => new SigninResult(success: false, message: message);
        #endregion

        #region Logout
        /// <summary>
        /// Logs the account out.
        /// </summary>
        /// <param name="signInManager">The sign in manager.</param>
        /// <returns></returns>
        public async Task<Result> LogoutAsync([Service] SignInManager<User> signInManager)
        {
            // Sign the user out.
            await signInManager.SignOutAsync();

            // Return success.
            return Result.Ok();
        }
        #endregion

        #region Register
        /// <summary>
        /// Registers the specified username.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="email">The email.</param>
        /// <param name="jwtService">The JWT service.</param>
        /// <param name="userManager">The user manager.</param>
        /// <param name="signInManager">The sign in manager.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="login">If set to <c>true</c> [login].</param>
        /// <returns></returns>
        [AuthorizeAttribute(Policy = "AllowAnonymous")]
		public async Task<RegisterResult> RegisterAsync(string username, string password, string email, [Service] JwtService jwtService, [Service] UserManager<User> userManager, [Service] SignInManager<User> signInManager, [Service] ILogger<Mutations> logger, bool login = false)
		{
			// Create new user.
			User user = new User
			{
				UserName = username,
				Email = email
			};

			// Attempt to create the new user.
			IdentityResult identityResult = await userManager.CreateAsync(user, password);

			// Get list of errors.
			string[] errors = identityResult.Errors.Select(e => e.Description).ToArray();

			// Switch on wether the identity result has succeeded.
			switch (identityResult.Succeeded)
			{
				// If it has successfully completed.
				case true:

					// Log creation.
					logger.LogInformation($"User: {username} successfully registered.");

					// Create result with message.
					RegisterResult regResult = new RegisterResult(success: true, message: $"You have successfully registered: {username}!");

					// If login is true.
					if (login is true)
					{
						// Sign the user in. No need to create a jwt token here as it is created in the signin function.
						SigninResult signinResult = await Signin(jwtService, signInManager, logger, username, password);

						// Add jwt to register result.
						regResult.Jwt = signinResult.Jwt;
					}

					// Return success.
					return regResult;

				// If it has not completed successfully.
				default:

					// Log creation.
					logger.LogInformation($"User: {username} attempted registration, but failed{(errors.Length > 0 ? $" with errors: {string.Join(';', errors)}" : "")}!");

					// Return fail.
					return new RegisterResult(success: false)
					{
						Message = $"Registration for user: {username} has failed!",
						Errors = errors
					};
			}
		}
		#endregion
	}
}
