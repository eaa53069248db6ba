/*
 * Data types for legacy-server GraphQL queries. A directory holder checks the file system each
 * time its properties are read. Three validation results each pair a verdict with a suggested next
 * number or port. A logs result is named when it is built and gets its text set afterwards. None
 * of the types shares state with another.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvaTra.Server.Core.GraphQL.Queries.LegacyServers.Models
{
    /// <summary>A legacy server's directory and the files in it, from which the exe, dll, par and fmt are picked.</summary>
    public class LegacyServerDirectoryInfo
    {
        public LegacyServerDirectoryInfo(string directory, string serverId)
        {
            Directory = directory;
            ServerId = serverId;
        }

        public string Directory { get; set; }
        public string ServerId { get; set; }
        public bool Exists => System.IO.Directory.Exists(Directory);
        /// <summary>
        /// The directory is listed again on every read: only file names (no folder part), sorted by
        /// the default string comparer. A directory that does not exist gives an empty list instead
        /// of an exception.
        /// </summary>
        public List<string> Files => Exists ? System.IO.Directory.GetFiles(Directory).Select(Path.GetFileName).OrderBy(f => f).ToList() : new List<string>();
    }

    public class LegacyServerValidateNumberResults
    {
        public bool IsValid { get; set; }
        public int NextNumber { get; set; }
    }

    public class LegacyServerValidateUrlResults
    {
        public bool IsValid { get; set; }
        public bool IsUnique { get; set; }
        public int NextPort { get; set; }
    }

    public class LegacyServerValidatePortResults
    {
        public bool IsUnique { get; set; }
        public int NextPort { get; set; }
    }

    /// <summary>The console output of a running legacy server.</summary>
    public class LegacyServerLogsResult
    {
        public LegacyServerLogsResult(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string Logs { get; set; }
    }
}
