// Stand-in for Telerik Reporting (licensed, not served): report sources and parameter values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Telerik.Reporting
{
    public class Parameter
    {
        public Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// This is a plain list here, so parameters can be added only as Parameter objects. Telerik's
    /// collection also takes Add(name, value).
    /// </summary>
    public class ParameterCollection : List<Parameter>
    {
    }

    public abstract class ReportSource
    {
        public ParameterCollection Parameters { get; } = new ParameterCollection();

        /// <summary>A sub-report's source as the definition writes it.</summary>
        internal static ReportSource FromXml(XElement element)
        {
            if (element == null) return null;
            ReportSource source = element.Name.LocalName switch
            {
                "UriReportSource" => new UriReportSource { Uri = element.Attr("Uri") },
                "TypeReportSource" => new TypeReportSource { TypeName = element.Attr("TypeName") },
                "XmlReportSource" => new XmlReportSource { Xml = element.Attr("Xml") },
                "InstanceReportSource" => new InstanceReportSource { ReportDocument = element.Child("ReportDocument")?.Elements().Select(e => new Report(e)).FirstOrDefault() },
                _ => null
            };
            if (source != null)
                foreach (XElement parameter in element.Child("Parameters")?.Elements() ?? Enumerable.Empty<XElement>())
                    source.Parameters.Add(new Parameter(parameter.Attr("Name"), parameter.ValueOf()));
            return source;
        }
    }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }

    public class UriReportSource : ReportSource
    {
        public string Uri { get; set; }
    }

    public class XmlReportSource : ReportSource
    {
        public string Xml { get; set; }
    }

    public class TypeReportSource : ReportSource
    {
        public string TypeName { get; set; }
    }
}
