/*
 * Keeps the issued tokens in one array that is replaced whole by compare-and-exchange, with no
 * lock. GetToken adds a 256-byte random token and VerifyToken removes a matching one. Each swap
 * also leaves out tokens whose minute has passed, so expired tokens are dropped whenever a token
 * is added or checked.
 */
using System;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using System.Threading;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server
{
    /// <summary>
    /// Issues the tokens this server sends to the core web server, which hands each one back once
    /// to POST /tokens/verify; a token lasts one minute and is good for one check (the design of
    /// the core server's TokenVerificationService).
    /// </summary>
    [Export]
    [Export(typeof(ITokenVerification))]
    public class Tokens : ITokenVerification
    {
        private const int TokenSize = 256;
        private static readonly TimeSpan TokenExpiration = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Never changed in place; each change builds a new array, and volatile makes each loop
        /// read the latest one.
        /// </summary>
        private volatile Token[] tokens = new Token[0];

        public string GetToken()
        {
            var data = new byte[TokenSize];
            // Base64 of 256 bytes is a 344-character string.
            RandomNumberGenerator.Fill(data);
            AddToken(new Token(data));
            return Convert.ToBase64String(data);
        }

        public bool VerifyToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                return false;

            var data = new byte[TokenSize];
            // Decoding fails when the bytes would not fit the 256-byte buffer, and the length must
            // be exactly 256, so a shorter or longer token is refused before any comparison.
            if (!Convert.TryFromBase64String(token, data, out var length) || length != TokenSize)
                return false;

            return FindAndRemoveToken(data);
        }

        private void AddToken(Token token)
        {
            Token[] oldTokens, newTokens;
            // If another thread swapped the array after it was read, CompareExchange returns that
            // other array and the loop rebuilds from it, so a token added or removed at the same
            // moment is not lost.
            do
            {
                oldTokens = tokens;
                newTokens = Array.FindAll(oldTokens, t => !t.IsExpired);
                Array.Resize(ref newTokens, newTokens.Length + 1);
                newTokens[newTokens.Length - 1] = token;
            } while (Interlocked.CompareExchange(ref tokens, newTokens, oldTokens) != oldTokens);
        }

        private bool FindAndRemoveToken(byte[] data)
        {
            Token[] oldTokens, newTokens;
            bool result;
            do
            {
                // Reset on each retry, since a match found before a failed swap may be gone from
                // the newer array.
                result = false;
                oldTokens = tokens;
                newTokens = Array.FindAll(oldTokens, t => !t.IsExpired);
                var index = Array.FindIndex(newTokens, t => t.IsEqual(data));
                if (index >= 0)
                {
                    result = true;
                    // Copies the entries around the match: with four live tokens and a match at
                    // index 1, entries 0, 2 and 3 go into a three-entry array.
                    var copy = new Token[newTokens.Length - 1];
                    Array.Copy(newTokens, 0, copy, 0, index);
                    Array.Copy(newTokens, index + 1, copy, index, newTokens.Length - index - 1);
                    newTokens = copy;
                }
            } while (Interlocked.CompareExchange(ref tokens, newTokens, oldTokens) != oldTokens);

            return result;
        }

        private class Token
        {
            private readonly byte[] data;
            private readonly DateTime expiration;

            public Token(byte[] data)
            {
                this.data = data;
                expiration = DateTime.UtcNow + TokenExpiration;
            }

            public bool IsEqual(byte[] other)
            {
                // FixedTimeEquals compares every byte whatever the contents, so the time taken
                // does not show how many leading bytes matched.
                return CryptographicOperations.FixedTimeEquals(data, other);
            }

            /// <summary>
            /// Compared with UtcNow at each check, so a token stops matching once its minute has
            /// passed, even while it is still in the array.
            /// </summary>
            public bool IsExpired => DateTime.UtcNow > expiration;
        }
    }
}
