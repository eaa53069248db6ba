/*
 * File entry kept by ConnectionFactory for each id and user. It holds the open stream plus a
 * reader for "Open" mode or a writer for "Append" and "Create". Line, Token, Fields and
 * MaxLineLength carry per-file state, and MaxLineLength starts at 250.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CalvaTra.ExternalDatabase
{
    public class FileInfo : BaseInfo
    {
        public System.IO.FileStream FileStream { get; set; }
        public System.IO.StreamReader Reader { get; set; }
        public string Line { get; set; }
        public JToken Token { get; set; }
        private int _MaxLineLength = 250;

        public int MaxLineLength
        {
            get
            {
                return _MaxLineLength;
            }
            set
            {
                _MaxLineLength = value;
            }
        }
        public List<string> Fields { get; set; }
        public System.IO.StreamWriter Writer { get; set; }
    }
}
