// Stand-in for Telerik Reporting (licensed, not served): the report definition object model, read from a report's
// XML (TRDX, or definition.xml inside a TRDP package). Each object keeps its XML element and writes what the code
// sets (names, connection strings, document name, external style sheets) back into it, so that a definition
// round-trips unchanged but for those settings. Only the members the project calls are public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    /// <summary>
    /// Reads a report definition's XML into items, data sources, parameters and external style
    /// sheets. Each object keeps its own XElement, so setters write straight into the tree, and
    /// Report.ToXml copies that tree back out. Element names are matched by local name only, so a
    /// namespaced definition reads the same as a plain one. New elements are created in the root
    /// element's namespace. Report.ReportParameters here is a read-only list built once from the
    /// XML; in Telerik Reporting it is a collection that parameters can be added to.
    /// </summary>
    public interface IReportDocument
    {
    }

    public interface IExtension
    {
        void Initialize(Hashtable deviceInfo);
    }

    internal static class Xml
    {
        public static XElement Child(this XElement element, string name) => element.Elements().FirstOrDefault(e => e.Name.LocalName == name);

        public static IEnumerable<XElement> Children(this XElement element, string name) => element.Elements().Where(e => e.Name.LocalName == name);

        public static string Attr(this XElement element, string name) =>
            element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value ?? element.Child(name)?.Value;

        public static XName Name(this XElement element, string localName) => element.Name.Namespace + localName;

        /// <summary>A value written as an attribute, or as &lt;Value&gt;&lt;String&gt;...&lt;/String&gt;&lt;/Value&gt;.</summary>
        public static string ValueOf(this XElement element)
        {
            XAttribute attribute = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "Value");
            if (attribute != null) return attribute.Value;
            XElement value = element.Child("Value");
            return value == null ? null : value.HasElements ? value.Elements().First().Value : value.Value;
        }
    }

    /// <summary>A report item with its child items (sections, text boxes, panels, tables, sub-reports...).</summary>
    public class ReportItemBase
    {
        internal XElement Element;
        private List<ReportItemBase> items;

        internal ReportItemBase(XElement element) => Element = element;

        public string Name
        {
            get => Element.Attr("Name");
            set => Element.SetAttributeValue("Name", value);
        }

        /// <summary>
        /// Items here is a read-only list, built on first access and cached, so elements added to
        /// the XML later do not appear. Telerik Reporting's Items is a collection that items can be
        /// added to.
        /// </summary>
        public IReadOnlyList<ReportItemBase> Items => items ??= (Element.Child("Items")?.Elements() ?? Enumerable.Empty<XElement>())
            .Select(e => Create(e, this as Report ?? Owner)).ToList();

        internal Report Owner { get; set; }

        internal string Kind => Element.Name.LocalName;

        private static readonly HashSet<string> dataItems = new HashSet<string> { "Table", "Crosstab", "List", "Graph", "Map", "SparkLine" };

        internal static ReportItemBase Create(XElement element, Report owner)
        {
            ReportItemBase item = element.Name.LocalName == "SubReport" ? new SubReport(element)
                : dataItems.Contains(element.Name.LocalName) ? new DataItem(element)
                : new ReportItemBase(element);
            item.Owner = owner;
            return item;
        }
    }

    public class Report : ReportItemBase, IReportDocument
    {
        private readonly Dictionary<string, object> dataSources = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Report() : this(new XElement("Report", new XAttribute("Name", "Report"))) { }

        internal Report(XElement element) : base(element)
        {
            Owner = this;
            foreach (XElement source in element.Child("DataSources")?.Elements() ?? Enumerable.Empty<XElement>())
                if (source.Attr("Name") != null)
                    dataSources[source.Attr("Name")] = source.Name.LocalName == "SqlDataSource" ? new SqlDataSource(source) : (object)source;
            ReportParameters = (element.Child("ReportParameters")?.Children("ReportParameter") ?? Enumerable.Empty<XElement>())
                .Select(p => new ReportParameter(p, this)).ToList();
            ExternalStyleSheets = new ExternalStyleSheetCollection(this);
        }

        public string DocumentName
        {
            get => Element.Attr("DocumentName");
            set => Element.SetAttributeValue("DocumentName", value);
        }

        public object DataSource => DataSourceNamed(Element.Attr("DataSourceName"));

        public IReadOnlyList<ReportParameter> ReportParameters { get; }

        public ExternalStyleSheetCollection ExternalStyleSheets { get; }

        internal object DataSourceNamed(string name) => name != null && dataSources.TryGetValue(name, out object source) ? source : null;

        internal XDocument ToXml() => new XDocument(new XDeclaration("1.0", "utf-8", null), new XElement(Element));
    }

    public class SubReport : ReportItemBase
    {
        private ReportSource reportSource;
        private bool read;

        internal SubReport(XElement element) : base(element) { }

        public ReportSource ReportSource
        {
            get
            {
                if (!read)
                {
                    read = true;
                    reportSource = ReportSource.FromXml(Element.Child("ReportSource")?.Elements().FirstOrDefault());
                }
                return reportSource;
            }
            set
            {
                read = true;
                reportSource = value;
            }
        }
    }

    /// <summary>An item with its own data source (table, crosstab, list, graph, map).</summary>
    public class DataItem : ReportItemBase
    {
        internal DataItem(XElement element) : base(element) { }

        public object DataSource => Owner?.DataSourceNamed(Element.Attr("DataSourceName"));
    }

    public class SqlDataSource
    {
        internal readonly XElement Element;

        internal SqlDataSource(XElement element) => Element = element;

        public string ConnectionString
        {
            get => Element.Attr("ConnectionString");
            set => Element.SetAttributeValue("ConnectionString", value);
        }

        public string ProviderName
        {
            get => Element.Attr("ProviderName");
            set => Element.SetAttributeValue("ProviderName", value);
        }

        internal string SelectCommand => Element.Attr("SelectCommand");

        /// <summary>The command parameters: name and value expression.</summary>
        internal IEnumerable<(string Name, string Value)> Parameters =>
            (Element.Child("Parameters")?.Elements() ?? Enumerable.Empty<XElement>()).Select(p => (p.Attr("Name"), p.ValueOf()));
    }

    public class ReportParameter
    {
        internal readonly XElement Element;

        internal ReportParameter(XElement element, Report report)
        {
            Element = element;
            AvailableValues = new ReportParameterAvailableValues(element.Child("AvailableValues"), report);
        }

        public ReportParameterAvailableValues AvailableValues { get; }

        internal string Name => Element.Attr("Name");

        internal string Text => Element.Attr("Text") ?? Name;

        internal string Type => Element.Attr("Type") ?? "String";

        internal bool Visible => !string.Equals(Element.Attr("Visible"), "False", StringComparison.OrdinalIgnoreCase);

        internal string Value => Element.ValueOf();
    }

    public class ReportParameterAvailableValues
    {
        private readonly XElement element;
        private readonly Report report;

        internal ReportParameterAvailableValues(XElement element, Report report)
        {
            this.element = element;
            this.report = report;
        }

        public object DataSource => element == null ? null : report.DataSourceNamed(element.Attr("DataSourceName"));

        internal string ValueMember => element?.Attr("ValueMember");

        internal string DisplayMember => element?.Attr("DisplayMember") ?? ValueMember;
    }

    /// <summary>The report's external style sheets (the &lt;ExternalStyleSheets&gt; element).</summary>
    public class ExternalStyleSheetCollection
    {
        private readonly Report report;

        internal ExternalStyleSheetCollection(Report report) => this.report = report;

        private XElement Element => report.Element.Child("ExternalStyleSheets");

        public int Count => Element?.Elements().Count() ?? 0;

        public void Clear() => Element?.RemoveNodes();

        public void Add(ExternalStyleSheet styleSheet)
        {
            if (Element == null) report.Element.Add(new XElement(report.Element.Name("ExternalStyleSheets")));
            Element.Add(styleSheet.ToXml(report.Element.Name("ExternalStyleSheet")));
        }
    }
}

namespace Telerik.Reporting.Drawing
{
    /// <summary>A style sheet given as a stream; it is kept (base64) in the definition.</summary>
    public class ExternalStyleSheet
    {
        private readonly byte[] content;

        public ExternalStyleSheet(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            content = copy.ToArray();
        }

        internal XElement ToXml(XName name) => new XElement(name, new XAttribute("Content", Convert.ToBase64String(content)));
    }
}
