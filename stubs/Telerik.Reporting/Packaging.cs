// Stand-in for Telerik Reporting (licensed, not served): definitions as a package (TRDP: a zip holding
// definition.xml) and as plain XML (TRDX).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Telerik.Reporting
{
    /// <summary>
    /// Writes a definition as a zip holding a single definition.xml entry, and reads one back.
    /// Unpackage also accepts plain XML, telling the two apart by the zip signature bytes "PK" at
    /// the start of the stream.
    /// </summary>
    public class ReportPackager
    {
        private const string DefinitionEntry = "definition.xml";

        /// <summary>Packages a definition given as XML text.</summary>
        public void Package(string definition, Stream stream) => Write(XDocument.Parse(definition), stream);

        public void Package(IReportDocument report, Stream stream) => Write(((Report)report).ToXml(), stream);

        /// <summary>Reads a package; plain XML is read as well.</summary>
        public IReportDocument UnpackageDocument(Stream stream) => Unpackage(stream);

        public Report Unpackage(Stream stream)
        {
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] bytes = buffer.ToArray();
            if (bytes.Length > 1 && bytes[0] == (byte)'P' && bytes[1] == (byte)'K')
            {
                using var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read);
                ZipArchiveEntry entry = zip.Entries.FirstOrDefault(e => e.FullName.Equals(DefinitionEntry, StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidDataException("The report package holds no " + DefinitionEntry + ".");
                using Stream definition = entry.Open();
                return new Report(XDocument.Load(definition).Root);
            }
            return new Report(XDocument.Load(new MemoryStream(bytes)).Root);
        }

        private static void Write(XDocument definition, Stream stream)
        {
            using var zip = new ZipArchive(stream, ZipArchiveMode.Create, true);
            using Stream entry = zip.CreateEntry(DefinitionEntry).Open();
            using var writer = XmlWriter.Create(entry, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true });
            definition.Save(writer);
        }
    }
}

namespace Telerik.Reporting.XmlSerialization
{
    public class ReportXmlSerializer
    {
        public void Serialize(Stream stream, object value)
        {
            using var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false });
            ((Report)value).ToXml().Save(writer);
        }

        public object Deserialize(XmlReader reader) => new Report(XDocument.Load(reader).Root);
    }
}
