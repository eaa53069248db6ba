// Stand-in for Telerik Reporting (licensed, not served): the report processor. It resolves the report source, sets
// the parameter values (the definition's defaults, then the source's values), fetches the report's data, builds the
// processed tree and renders it: "PDF" (PDFsharp), "IMAGE" (SkiaSharp, deviceInfo OutputFormat/StartPage/EndPage/
// DpiX/DpiY), "CSV", or a rendering extension registered under telerikReporting:extensions ({ name, type }) in the
// engine configuration (appsettings.json beside the program), such as "EXCEL". PDF and IMAGE give a plain document:
// the title, the parameters, the header/footer texts and one row per detail record, the detail text boxes as columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Configuration;
using Telerik.Reporting.XmlSerialization;

namespace Telerik.Reporting.Processing
{
    public delegate Stream CreateStream(string name, string extension, Encoding encoding, string mimeType);

    public delegate void EvaluateHeaderFooterExpressions(int pageNumber, int pageCount, Report report);

    public interface IRenderStream
    {
        void Finish();
    }

    public interface IRenderingExtension : IExtension, IDisposable
    {
        bool Render(Report report, Hashtable renderingContext, Hashtable deviceInfo, CreateStream createStreamCallback,
            EvaluateHeaderFooterExpressions evalHeaderFooterCallback);
    }

    public class RenderingResult
    {
        internal RenderingResult(byte[] documentBytes, string documentName, string extension)
        {
            DocumentBytes = documentBytes;
            DocumentName = documentName;
            Extension = extension;
        }

        public byte[] DocumentBytes { get; }

        public string DocumentName { get; }

        public string Extension { get; }
    }

    public class ReportProcessor
    {
        private readonly IConfiguration configuration;

        public ReportProcessor() : this(new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
            .Build())
        {
        }

        internal ReportProcessor(IConfiguration configuration) => this.configuration = configuration;

        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            var streams = new List<(MemoryStream Stream, string Extension)>();
            RenderReport(format, reportSource, deviceInfo, (name, extension, encoding, mimeType) =>
            {
                var stream = new MemoryStream();
                streams.Add((stream, extension));
                return stream;
            }, out string documentName);
            (MemoryStream first, string firstExtension) = streams.FirstOrDefault();
            return new RenderingResult(first?.ToArray() ?? Array.Empty<byte>(), documentName, firstExtension);
        }

        public bool RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo, CreateStream createStreamCallback, out string documentName)
        {
            deviceInfo ??= new Hashtable();
            Report report = Process(reportSource);
            documentName = report.DocumentName;
            // Only PDF, IMAGE and CSV are built into this stub. Every other format, XLSX and DOCX
            // included, works only through an extension registered in the configuration, and an
            // unregistered name throws ArgumentException. Telerik ships renderers of its own for
            // such formats.
            switch (format.ToUpperInvariant())
            {
                case "PDF":
                    PlainRenderer.Pdf(report, createStreamCallback);
                    return true;
                case "IMAGE":
                    PlainRenderer.Image(report, deviceInfo, createStreamCallback);
                    return true;
                case "CSV":
                    PlainRenderer.Csv(report, createStreamCallback);
                    return true;
            }
            using IRenderingExtension extension = Extension(format)
                ?? throw new ArgumentException($"No rendering extension is available for the format '{format}'.", nameof(format));
            extension.Initialize(deviceInfo);
            return extension.Render(report, new Hashtable(), deviceInfo, createStreamCallback, (page, count, r) => r.EvaluatePage(page, count));
        }

        private IRenderingExtension Extension(string format)
        {
            IConfigurationSection entry = configuration.GetSection("telerikReporting:extensions").GetChildren()
                .FirstOrDefault(e => string.Equals(e["name"], format, StringComparison.OrdinalIgnoreCase));
            string typeName = entry?["type"];
            if (typeName == null) return null;
            Type type = Type.GetType(typeName, true);
            return (IRenderingExtension)Activator.CreateInstance(type);
        }

        internal static Telerik.Reporting.Report Resolve(ReportSource reportSource)
        {
            switch (reportSource)
            {
                case InstanceReportSource instance:
                    return (Telerik.Reporting.Report)instance.ReportDocument;
                case XmlReportSource xml:
                    using (var reader = XmlReader.Create(new StringReader(xml.Xml)))
                        return (Telerik.Reporting.Report)new ReportXmlSerializer().Deserialize(reader);
                // The file is always handed to ReportPackager.Unpackage here, whatever its
                // extension. Telerik also reads XML report definitions named by a Uri, choosing
                // the reader by the file's extension.
                case UriReportSource uri:
                    using (FileStream file = File.OpenRead(uri.Uri))
                        return new ReportPackager().Unpackage(file);
                case TypeReportSource type:
                    return (Telerik.Reporting.Report)Activator.CreateInstance(Type.GetType(type.TypeName, true));
                default:
                    throw new NotSupportedException("Unknown report source: " + reportSource?.GetType().Name);
            }
        }

        /// <summary>The parameter values: the definition's defaults, then the source's values (converted to the parameter's type).</summary>
        internal static Dictionary<string, object> ParameterValues(Telerik.Reporting.Report definition, ReportSource reportSource)
        {
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (ReportParameter parameter in definition.ReportParameters)
                values[parameter.Name] = Convert(new ExpressionContext(null, values).Evaluate(parameter.Value, null), parameter.Type);
            foreach (Parameter parameter in reportSource.Parameters)
            {
                ReportParameter defined = definition.ReportParameters.FirstOrDefault(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase));
                values[parameter.Name] = defined == null ? parameter.Value : Convert(parameter.Value, defined.Type);
            }
            return values;
        }

        private static object Convert(object value, string type)
        {
            if (!(value is string text)) return value;
            if (text.Length == 0) return type == "String" ? text : null;
            switch (type)
            {
                case "DateTime": return DateTime.Parse(text, CultureInfo.InvariantCulture);
                case "Integer": return long.Parse(text, CultureInfo.InvariantCulture);
                case "Float": return double.Parse(text, CultureInfo.InvariantCulture);
                case "Boolean": return bool.Parse(text);
                default: return text;
            }
        }

        internal static Report Process(ReportSource reportSource)
        {
            Telerik.Reporting.Report definition = Resolve(reportSource);
            Dictionary<string, object> parameters = ParameterValues(definition, reportSource);
            List<IDictionary<string, object>> rows = ReportData.Fetch(definition.DataSource, new ExpressionContext(null, parameters));
            var context = new ExpressionContext(rows, parameters);
            var report = new Report(context.Evaluate(definition.DocumentName, null)?.ToString() ?? definition.Name, parameters, context);
            foreach (ReportItemBase section in definition.Items)
            {
                if (section.Kind == "DetailSection")
                {
                    foreach (IDictionary<string, object> row in definition.DataSource == null ? new List<IDictionary<string, object>> { null } : rows)
                    {
                        var detail = new DetailSection();
                        AddItems(detail, section, row, context);
                        report.Add(detail);
                    }
                    continue;
                }
                var other = new Section(section.Kind);
                AddItems(other, section, null, context);
                report.Add(other);
            }
            return report;
        }

        private static void AddItems(LayoutElement parent, ReportItemBase definition, IDictionary<string, object> row, ExpressionContext context)
        {
            foreach (ReportItemBase item in definition.Items)
            {
                if (item.Kind == "TextBox" || item.Kind == "HtmlTextBox")
                {
                    // An HtmlTextBox is treated as a plain TextBox in this stub, with no HTML
                    // formatting applied. Telerik renders its HTML formatting.
                    var textBox = new TextBox(item.Name, item.Element.ValueOf(), row);
                    textBox.Evaluate(context);
                    parent.Add(textBox);
                    continue;
                }
                var element = new ItemElement();
                AddItems(element, item, row, context);
                parent.Add(element);
            }
        }
    }
}
