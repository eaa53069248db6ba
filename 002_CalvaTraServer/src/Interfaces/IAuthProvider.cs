namespace CalvaTra.Server.Interfaces
{
    public interface IAuthProvider
    {
        /// <summary>
        /// Users kept for their own accounts, never handed to others.
        /// </summary>
        int[] DedicatedUserNumbers { get; }
        /// <summary>
        /// Null when the user or the password is wrong.
        /// </summary>
        IAuthUser Login(string userId, string password);
        IAuthUser LoginWithToken(string userId, string token);
        string CreateToken(IAuthUser user);
    }
}
