// Stand-in for Telerik Reporting (licensed, not served): renders the processed report as a plain document, page by
// page on US Letter: the title, the parameters, the header/footer texts, then a column per detail text box and a
// line per detail record. PDF through PDFsharp, images through SkiaSharp, with a TrueType font from
// /usr/share/fonts (Debian's fonts-dejavu-core).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using SkiaSharp;

namespace Telerik.Reporting.Processing
{
    /// <summary>
    /// Lays the processed report out as lines and pages, then writes it as PDF, as PNG or JPEG
    /// images, or as CSV. It ignores item positions, sizes, styles and the report's own page
    /// settings: every page is US Letter with fixed margins and one font. Telerik Reporting instead
    /// renders the designed layout.
    /// </summary>
    internal static class PlainRenderer
    {
        private const double PageWidth = 612, PageHeight = 792, Margin = 36, LineHeight = 12, FontSize = 9;

        private sealed class Line
        {
            public string[] Cells;
            public bool Bold;
        }

        private static string Text(object value) => value switch
        {
            null => "",
            DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "d" : "g", CultureInfo.CurrentCulture),
            IFormattable f => f.ToString(null, CultureInfo.CurrentCulture),
            _ => value.ToString()
        };

        /// <summary>The report as pages of lines (a line is one text, or one cell per column).</summary>
        private static List<List<Line>> Pages(Report report, out int columns)
        {
            var head = new List<Line> { new Line { Cells = new[] { report.DocumentName ?? "" }, Bold = true } };
            string parameters = string.Join("; ", report.Parameters.Select(p => p.Key + ": " + Text(p.Value)));
            if (parameters.Length > 0) head.Add(new Line { Cells = new[] { parameters } });
            List<DetailSection> details = report.GetChildElements().OfType<DetailSection>().ToList();
            List<TextBox> columnBoxes = details.FirstOrDefault()?.GetChildElements().OfType<TextBox>().ToList() ?? new List<TextBox>();
            columns = Math.Max(1, columnBoxes.Count);
            int perPage = (int)((PageHeight - 2 * Margin) / LineHeight);

            List<Line> Sections(Func<Section, bool> which) => report.GetChildElements().OfType<Section>().Where(which)
                .SelectMany(s => s.Descendants().OfType<TextBox>()).Select(t => Text(t.Value)).Where(t => t.Length > 0)
                .Select(t => new Line { Cells = new[] { t } }).ToList();

            var body = new List<Line>();
            body.AddRange(Sections(s => s.Kind.StartsWith("ReportHeader")));
            var rows = details.Select(d => new Line { Cells = d.GetChildElements().OfType<TextBox>().Select(t => Text(t.Value)).ToArray() }).ToList();
            body.AddRange(Sections(s => s.Kind.StartsWith("ReportFooter")).Count == 0 ? rows : rows.Concat(Sections(s => s.Kind.StartsWith("ReportFooter"))));
            var header = new Line { Cells = columnBoxes.Select(t => t.Name).ToArray(), Bold = true };

            var pages = new List<List<Line>>();
            int index = 0;
            do
            {
                report.EvaluatePage(pages.Count + 1, 0);
                var page = new List<Line>(pages.Count == 0 ? head : new List<Line>());
                page.AddRange(Sections(s => s.Kind.StartsWith("PageHeader")));
                if (columnBoxes.Count > 0) page.Add(header);
                int room = perPage - page.Count - Sections(s => s.Kind.StartsWith("PageFooter")).Count;
                page.AddRange(body.Skip(index).Take(Math.Max(1, room)));
                index += Math.Max(1, room);
                pages.Add(page);
            } while (index < body.Count);
            for (int i = 0; i < pages.Count; i++)
            {
                report.EvaluatePage(i + 1, pages.Count);
                pages[i].AddRange(Sections(s => s.Kind.StartsWith("PageFooter")));
            }
            return pages;
        }

        private static void Draw(List<Line> page, int columns, Action<string, double, double, double, bool> drawText)
        {
            double width = (PageWidth - 2 * Margin) / columns;
            double y = Margin + LineHeight;
            foreach (Line line in page)
            {
                if (line.Cells.Length == 1 && columns > 1 && line.Cells != null)
                    drawText(line.Cells[0], Margin, y, PageWidth - 2 * Margin, line.Bold);
                else
                    for (int c = 0; c < line.Cells.Length; c++)
                        drawText(line.Cells[c], Margin + c * width, y, width - 4, line.Bold);
                y += LineHeight;
            }
        }

        public static void Pdf(Report report, CreateStream createStream)
        {
            FontResolver.Install();
            List<List<Line>> pages = Pages(report, out int columns);
            var document = new PdfDocument();
            document.Info.Title = report.DocumentName ?? "";
            var regular = new XFont(FontResolver.Family, FontSize, XFontStyleEx.Regular);
            var bold = new XFont(FontResolver.Family, FontSize, XFontStyleEx.Bold);
            foreach (List<Line> lines in pages)
            {
                PdfPage page = document.AddPage();
                page.Width = XUnit.FromPoint(PageWidth);
                page.Height = XUnit.FromPoint(PageHeight);
                using XGraphics graphics = XGraphics.FromPdfPage(page);
                Draw(lines, columns, (text, x, y, width, isBold) =>
                {
                    XFont font = isBold ? bold : regular;
                    while (text.Length > 1 && graphics.MeasureString(text, font).Width > width) text = text.Substring(0, text.Length - 1);
                    graphics.DrawString(text, font, XBrushes.Black, new XPoint(x, y));
                });
            }
            Stream stream = createStream(report.DocumentName, "pdf", null, "application/pdf");
            document.Save(stream, false);
            (stream as IRenderStream)?.Finish();
        }

        public static void Image(Report report, Hashtable deviceInfo, CreateStream createStream)
        {
            List<List<Line>> pages = Pages(report, out int columns);
            // Only PNG and JPEG are produced here, and any other OutputFormat value, such as TIFF,
            // gives PNG. Telerik Reporting's image rendering supports further formats, TIFF among
            // them.
            string format = (deviceInfo["OutputFormat"] as string ?? "PNG").ToUpperInvariant();
            int start = Math.Max(1, System.Convert.ToInt32(deviceInfo["StartPage"] ?? 1));
            int end = Math.Min(pages.Count, System.Convert.ToInt32(deviceInfo["EndPage"] ?? pages.Count));
            float scaleX = System.Convert.ToSingle(deviceInfo["DpiX"] ?? 96) / 72f, scaleY = System.Convert.ToSingle(deviceInfo["DpiY"] ?? 96) / 72f;
            bool jpeg = format == "JPEG" || format == "JPG";
            using SKTypeface regular = SKTypeface.FromFile(FontResolver.File(false)), bold = SKTypeface.FromFile(FontResolver.File(true));
            for (int number = start; number <= end; number++)
            {
                var info = new SKImageInfo((int)(PageWidth * scaleX), (int)(PageHeight * scaleY));
                using SKSurface surface = SKSurface.Create(info);
                SKCanvas canvas = surface.Canvas;
                canvas.Clear(SKColors.White);
                canvas.Scale(scaleX, scaleY);
                using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true };
                using var regularFont = new SKFont(regular, (float)FontSize);
                using var boldFont = new SKFont(bold, (float)FontSize);
                Draw(pages[number - 1], columns, (text, x, y, width, isBold) =>
                {
                    SKFont font = isBold ? boldFont : regularFont;
                    while (text.Length > 1 && font.MeasureText(text) > width) text = text.Substring(0, text.Length - 1);
                    canvas.DrawText(text, (float)x, (float)y, SKTextAlign.Left, font, paint);
                });
                using SKImage image = surface.Snapshot();
                using SKData data = image.Encode(jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, 90);
                Stream stream = createStream(report.DocumentName + "_" + number, jpeg ? "jpg" : "png", null, jpeg ? "image/jpeg" : "image/png");
                data.SaveTo(stream);
                (stream as IRenderStream)?.Finish();
            }
        }

        public static void Csv(Report report, CreateStream createStream)
        {
            List<DetailSection> details = report.GetChildElements().OfType<DetailSection>().ToList();
            var csv = new StringBuilder();
            string Quote(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
            List<TextBox> columns = details.FirstOrDefault()?.GetChildElements().OfType<TextBox>().ToList() ?? new List<TextBox>();
            csv.AppendLine(string.Join(",", columns.Select(c => Quote(c.Name ?? ""))));
            foreach (DetailSection detail in details)
                csv.AppendLine(string.Join(",", detail.GetChildElements().OfType<TextBox>().Select(t => Quote(Text(t.Value)))));
            Stream stream = createStream(report.DocumentName, "csv", Encoding.UTF8, "text/csv");
            byte[] bytes = Encoding.UTF8.GetBytes(csv.ToString());
            stream.Write(bytes, 0, bytes.Length);
            (stream as IRenderStream)?.Finish();
        }

        /// <summary>Gives PDFsharp the TrueType font the machine has (PDFsharp finds no fonts of its own on Linux).</summary>
        private sealed class FontResolver : IFontResolver
        {
            public const string Family = "Report Sans";
            private static readonly object gate = new object();

            public static void Install()
            {
                lock (gate)
                    if (!(GlobalFontSettings.FontResolver is FontResolver))
                        GlobalFontSettings.FontResolver = new FontResolver();
            }

            public static string File(bool bold)
            {
                string[] files = Directory.Exists("/usr/share/fonts")
                    ? Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories) : Array.Empty<string>();
                string wanted = bold ? "DejaVuSans-Bold.ttf" : "DejaVuSans.ttf";
                return files.FirstOrDefault(f => Path.GetFileName(f) == wanted) ?? files.FirstOrDefault()
                    ?? throw new InvalidOperationException("No TrueType font under /usr/share/fonts (install fonts-dejavu-core).");
            }

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo(isBold ? "bold" : "regular");

            public byte[] GetFont(string faceName) => System.IO.File.ReadAllBytes(File(faceName == "bold"));
        }
    }
}
