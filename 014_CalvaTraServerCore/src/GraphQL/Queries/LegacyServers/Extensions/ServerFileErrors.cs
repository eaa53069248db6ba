/*
 * Carries two lists for a legacy server, missing file names and available updates, both starting
 * empty rather than null.
 */
using System.Collections.Generic;
using CalvaTra.Server.Core.Services.LegacyServers;

namespace CalvaTra.Server.Core.GraphQL.Queries.LegacyServers.Extensions
{
    public class ServerFileErrors
    {
        public List<string> MissingFiles { get; set; } = new List<string>();
        public List<LegacyServerFile> AvailableUpdates { get; set; } = new List<LegacyServerFile>();
    }
}
