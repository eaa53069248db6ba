using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvaTra.Server.Core.Services.LegacyServers
{
    /// <summary>
    /// A legacy server file: the copy in the server's directory and the newer one the program ships.
    /// </summary>
    public class LegacyServerFile
    {
        public FileInfo CurrentFile { get; set; }
        public FileInfo AvailableFile { get; set; }
    }

    /// <summary>
    /// Compares a legacy server's directory with the files shipped in &lt;app&gt;/LegacyServer (the folder
    /// a new server is copied from).
    /// </summary>
    public static class FileInformation
    {
        /// <summary>
        /// The shipped files that the directory lacks or holds in an older version.
        /// </summary>
        public static List<LegacyServerFile> GetAvailableUpdates(string directory)
        {
            string sourceFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LegacyServer");
            if (!Directory.Exists(sourceFolder))
                return new List<LegacyServerFile>();
            return new DirectoryInfo(sourceFolder).GetFiles()
                .Select(available => new LegacyServerFile { AvailableFile = available, CurrentFile = new FileInfo(Path.Combine(directory, available.Name)) })
                .Where(f => !f.CurrentFile.Exists || f.CurrentFile.LastWriteTimeUtc < f.AvailableFile.LastWriteTimeUtc)
                .ToList();
        }
    }
}
