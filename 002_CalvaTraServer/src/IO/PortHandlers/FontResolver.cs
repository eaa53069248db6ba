using System;
using System.IO;
using PdfSharp.Fonts;

namespace CalvaTra.Server.IO.PortHandlers
{
    /// <summary>
    /// PDFsharp 6 finds no system fonts off Windows: the printer fonts are mapped to the DejaVu
    /// fonts (Debian fonts-dejavu-core), "Times New Roman" to the serif face and "Lucida Console"
    /// to the monospaced one.
    /// </summary>
    class FontResolver : IFontResolver
    {
        private static readonly string[] FontDirectories = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/dejavu", "/usr/local/share/fonts" };

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            var mono = familyName.IndexOf("Lucida", StringComparison.OrdinalIgnoreCase) >= 0
                       || familyName.IndexOf("Mono", StringComparison.OrdinalIgnoreCase) >= 0
                       || familyName.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) >= 0;
            var face = mono ? "DejaVuSansMono" : "DejaVuSerif";
            var style = bold && italic ? (mono ? "-BoldOblique" : "-BoldItalic")
                        : bold ? "-Bold"
                        : italic ? (mono ? "-Oblique" : "-Italic")
                        : "";
            return new FontResolverInfo(face + style);
        }

        public byte[] GetFont(string faceName)
        {
            foreach (var directory in FontDirectories)
            {
                var path = Path.Combine(directory, faceName + ".ttf");
                if (File.Exists(path))
                    return File.ReadAllBytes(path);
            }

            throw new FileNotFoundException("Font not found: " + faceName);
        }
    }
}
