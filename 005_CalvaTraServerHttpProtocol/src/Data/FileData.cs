/*
 * Builds a JSON description of a file or directory. The shared private constructor takes the name,
 * location, UTC timestamps and extension from any FileSystemInfo. The public constructors add the
 * type string and size. Create picks one by runtime type, and for directories it replaces the size
 * with an entry count.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class FileData
    {
        private FileData(FileSystemInfo info)
        {
            Name = info.Name;
            // FullName is an absolute local path, so it parses as an absolute file URI string.
            Location = new Uri(info.FullName, UriKind.Absolute).ToString();
            Modified = info.LastWriteTimeUtc;
            Created = info.CreationTimeUtc;
            Accessed = info.LastAccessTimeUtc;
            Extension = info.Extension;
        }

        public FileData(FileInfo file) : this((FileSystemInfo)file)
        {
            Type = "file";
            // File length in bytes.
            Size = file.Length;
        }

        public FileData(DirectoryInfo dir) : this((FileSystemInfo)dir)
        {
            Type = "directory";
            Size = 0;
        }

        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("location")]
        public string Location { get; private set; }

        [JsonProperty("size")]
        public long Size { get; private set; }

        [JsonProperty("modified")]
        public DateTime Modified { get; private set; }

        [JsonProperty("created")]
        public DateTime Created { get; private set; }

        [JsonProperty("accessed")]
        public DateTime Accessed { get; private set; }

        [JsonProperty("extension")]
        public string Extension { get; private set; }

        public static FileData Create(FileSystemInfo info)
        {
            if (info is FileInfo)
                return new FileData((FileInfo)info);

            var dir = info as DirectoryInfo;
            if (dir != null)
            {
                // Counts only immediate entries: a directory holding 2 subdirectories and 3 files
                // gets Size 5, whatever those subdirectories contain.
                int size = 0;
                size += dir.GetDirectories().Count();
                size += dir.GetFiles().Count();
                return new FileData(dir) { Size = size };
            }

            // Reached for any FileSystemInfo that is neither a FileInfo nor a DirectoryInfo.
            throw new ArgumentException("Invalid file type");
        }
    }
}
