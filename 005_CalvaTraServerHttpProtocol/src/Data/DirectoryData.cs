/*
 * Describes a directory listing as JSON: a list of parent entries, each a name and URI, and the
 * directory's contents as FileData records.
 */
using Newtonsoft.Json;
using System;

namespace CalvaTra.Server.HttpProtocol.Data
{
    [JsonObject]
    class DirectoryData
    {
        public DirectoryData(DirectoryParent[] parents, FileData[] contents)
        {
            Parents = parents;
            Contents = contents;
        }

        /// <summary>
        /// Both arrays are set only through the constructor, so a built listing cannot be changed
        /// from outside.
        /// </summary>
        [JsonProperty("parents")]
        public DirectoryParent[] Parents { get; private set; }

        [JsonProperty("contents")]
        public FileData[] Contents { get; private set; }
    }

    [JsonObject]
    class DirectoryParent
    {
        public DirectoryParent(string name, string uri)
        {
            Name = name;
            Uri = uri;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("uri")]
        public string Uri { get; set; }
    }
}
