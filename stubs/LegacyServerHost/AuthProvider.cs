// Stand-in for the native runtime's accounts (IAuthProvider): user ids and passwords kept in
// managed memory, some with a dedicated user number; saved-login tokens are random and kept per
// account.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using CalvaTra.Server.Interfaces;

namespace LegacyServerHost
{
    public class AuthProvider : IAuthProvider
    {
        private readonly ConcurrentDictionary<string, Account> accounts = new ConcurrentDictionary<string, Account>(StringComparer.OrdinalIgnoreCase);

        public void AddAccount(string userId, string password, int? dedicatedUser = null)
        {
            accounts[userId] = new Account(userId, password, dedicatedUser);
        }

        public int[] DedicatedUserNumbers
        {
            get { return accounts.Values.Where(a => a.User != null).Select(a => (int)a.User).ToArray(); }
        }

        public IAuthUser Login(string userId, string password)
        {
            return accounts.TryGetValue(userId, out var account) && account.Password == password ? account : null;
        }

        public IAuthUser LoginWithToken(string userId, string token)
        {
            return accounts.TryGetValue(userId, out var account) && token != null && account.Tokens.ContainsKey(token) ? account : null;
        }

        public string CreateToken(IAuthUser user)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            accounts[user.Id].Tokens[token] = true;
            return token;
        }

        private class Account : IAuthUser
        {
            public Account(string id, string password, int? user)
            {
                Id = id;
                Password = password;
                User = user;
            }

            public string Id { get; private set; }
            public string Password { get; private set; }
            public int? User { get; private set; }
            public ConcurrentDictionary<string, bool> Tokens { get; } = new ConcurrentDictionary<string, bool>();
        }
    }
}
