// Stand-in for the native host's online authorization (its licence check). It always refuses:
// it prints the code the user would have authorized ("Authorization Code: [...]", the line the
// core server's ServerService reads) and the host exits with code 2. It reads no key and no file.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace LegacyServerHost
{
    public static class OnlineAuthorization
    {
        public static bool Authorize(IDictionary<string, string> config)
        {
            config.TryGetValue("legacyServerNumber", out var serverNumber);
            Console.WriteLine("Authorization Code: [" + GetCode(Environment.MachineName, serverNumber) + "]");
            return false;
        }

        /// <summary>
        /// The code that names this machine and server: 10 bytes of its hash, as hex.
        /// </summary>
        public static string GetCode(string machineName, string serverNumber)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(machineName + "/" + serverNumber));
            return Convert.ToHexString(hash, 0, 10);
        }
    }
}
