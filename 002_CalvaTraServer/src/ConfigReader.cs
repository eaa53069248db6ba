/*
 * Reads the optional legacyServerNumber app setting as an int, giving null when it is missing,
 * empty or not a whole number.
 */
using System.Configuration;

namespace CalvaTra.Server
{
    public static class ConfigReader
    {
        public static int? LegacyServerNumber
        {
            get
            {
                string s = ConfigurationManager.AppSettings["legacyServerNumber"];
                int result;
                if (!string.IsNullOrEmpty(s) && int.TryParse(s, out result))
                {
                    return result;
                }

                return null;
            }
        }
    }
}
