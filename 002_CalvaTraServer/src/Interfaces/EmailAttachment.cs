/*
 * Holds one attachment's name, content type and data stream as set through the constructor; it
 * neither reads nor disposes the stream.
 */
using System.IO;

namespace CalvaTra.Server.Interfaces
{
    public class EmailAttachment
    {
        public EmailAttachment(string name, string contentType, Stream data)
        {
            Name = name;
            ContentType = contentType;
            Data = data;
        }

        public string Name { get; set; }
        public string ContentType { get; set; }
        public Stream Data { get; set; }
    }
}
