/*
 * Holds a named external service's connection settings: server address and port, base URL and
 * login credentials.
 */
namespace CalvaTra.DataModels.Integrations
{
    public class Integration : BaseNamedModel
    {
        public string ServerAddress { get; set; }

        public int ServerPort { get; set; }

        public string ServiceBaseUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
