/*
 * Checks a token string; Tokens implements it as a single-use check.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface ITokenVerification
    {
        bool VerifyToken(string token);
    }
}
