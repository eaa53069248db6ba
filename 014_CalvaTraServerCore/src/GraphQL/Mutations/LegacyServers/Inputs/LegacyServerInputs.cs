/*
 * Inputs for adding, updating and deleting a legacy server. Add and update carry the same fields:
 * directory and file names, URL and port, startup mode, shutdown timeout, notes, and optional
 * source files to copy over the current ones. Delete names the server by Id and says whether its
 * files are deleted too.
 */
using CalvaTra.Server.Core.Data.Models.Servers;

namespace CalvaTra.Server.Core.GraphQL.Mutations.LegacyServers.Inputs
{
    public class LegacyServerAddInput
    {
        public string Id { get; set; }
        public string Directory { get; set; }
        public int Number { get; set; }
        public string Exe { get; set; }
        public string Dll { get; set; }
        public string Fmt { get; set; }
        public string Par { get; set; }
        public string Url { get; set; }
        public int Port { get; set; }
        public LegacyServerStartup Startup { get; set; }
        public int ShutdownTimeout { get; set; }
        public string Notes { get; set; }
        public string WebServerUri { get; set; }
        /// <summary>A file in Directory to copy over Dll; likewise ParSource and FmtSource.</summary>
        public string DllSource { get; set; }
        public string ParSource { get; set; }
        public string FmtSource { get; set; }
    }

    public class LegacyServerUpdateInput : LegacyServerAddInput
    {
    }

    public class LegacyServerDeleteInput
    {
        public string Id { get; set; }
        public bool DeleteFiles { get; set; }
    }
}
