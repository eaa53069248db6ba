// Stand-in for Telerik Reporting's REST service (licensed, not served): the subset an HTML5 report viewer calls:
// register a client, read the report's parameters (with available values from their data sources), create an
// instance, render a document in a format, then read its info, its pages (HTML) or download it. Instances and
// documents are kept in the configured storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Telerik.Reporting.Processing;

namespace Telerik.Reporting.Services.AspNetCore
{
    public abstract class ReportsControllerBase : Controller
    {
        private readonly IReportServiceConfiguration configuration;

        protected ReportsControllerBase(IReportServiceConfiguration configuration) => this.configuration = configuration;

        private static readonly string[] formats = { "PDF", "IMAGE", "CSV" };

        public sealed class DocumentRequest
        {
            public string Format { get; set; }

            public Dictionary<string, object> DeviceInfo { get; set; }
        }

        /// <summary>
        /// Lists only the three formats this stub renders itself. Extensions registered in the
        /// engine configuration are not listed, and neither are Telerik's other renderers.
        /// </summary>
        [HttpGet("formats")]
        public virtual IActionResult GetDocumentFormats() => Json(formats.Select(f => new { name = f, localizedName = f }));

        [HttpPost("clients")]
        public virtual IActionResult RegisterClient() => Json(new { clientId = Guid.NewGuid().ToString("N") });

        [HttpDelete("clients/{clientID}")]
        public virtual IActionResult KeepClientAlive(string clientID) => Ok();

        [HttpPost("clients/{clientID}/parameters")]
        public virtual IActionResult GetParameters(string clientID, [FromBody] ClientReportSource reportSource)
        {
            ReportSource source = Resolve(reportSource, OperationOrigin.ResolveReportParameters);
            Report definition = ReportProcessor.Resolve(source);
            Dictionary<string, object> values = ReportProcessor.ParameterValues(definition, source);
            var context = new ExpressionContext(null, values);
            return Json(definition.ReportParameters.Select(p => new
            {
                id = p.Name,
                name = p.Name,
                text = p.Text,
                type = p.Type,
                isVisible = p.Visible,
                value = values.TryGetValue(p.Name, out object value) ? value : null,
                availableValues = p.AvailableValues.DataSource == null ? null
                    : ReportData.Fetch(p.AvailableValues.DataSource, context).Select(row => new
                    {
                        name = new ExpressionContext(null, values).Evaluate(p.AvailableValues.DisplayMember, row),
                        value = new ExpressionContext(null, values).Evaluate(p.AvailableValues.ValueMember, row)
                    })
            }));
        }

        [HttpPost("clients/{clientID}/instances")]
        public virtual IActionResult CreateInstance(string clientID, [FromBody] ClientReportSource reportSource)
        {
            string instanceId = Guid.NewGuid().ToString("N");
            configuration.Storage.SetBytes(Key(clientID, instanceId), JsonSerializer.SerializeToUtf8Bytes(reportSource));
            return Json(new { instanceId });
        }

        [HttpPost("clients/{clientID}/instances/{instanceID}/documents")]
        public virtual IActionResult CreateDocument(string clientID, string instanceID, [FromBody] DocumentRequest request)
        {
            byte[] stored = configuration.Storage.GetBytes(Key(clientID, instanceID));
            if (stored == null) return NotFound();
            ClientReportSource clientSource = JsonSerializer.Deserialize<ClientReportSource>(stored);
            ReportSource source = Resolve(clientSource, OperationOrigin.GenerateReportDocument);
            var deviceInfo = new Hashtable();
            foreach (KeyValuePair<string, object> pair in request?.DeviceInfo ?? new Dictionary<string, object>())
                deviceInfo[pair.Key] = pair.Value is JsonElement element ? element.ToString() : pair.Value;
            // The viewer's interactive format, and a missing format, render as CSV here, and
            // GetPage turns that CSV into an HTML table. Telerik renders HTML pages for
            // HTML5Interactive.
            string format = string.IsNullOrEmpty(request?.Format) || request.Format == "HTML5Interactive" ? "CSV" : request.Format;
            RenderingResult result = new ReportProcessor(configuration.ReportingEngineConfiguration).RenderReport(format, source, deviceInfo);
            string documentId = Guid.NewGuid().ToString("N");
            configuration.Storage.SetBytes(Key(clientID, instanceID, documentId), result.DocumentBytes);
            configuration.Storage.SetBytes(Key(clientID, instanceID, documentId, "name"),
                Encoding.UTF8.GetBytes((result.DocumentName ?? "report") + "." + result.Extension));
            return Json(new { documentId });
        }

        /// <summary>
        /// This stub gives a fixed answer: every stored document reports ready, one page and no
        /// document map, whatever it holds. Telerik reports the document's actual page count.
        /// </summary>
        [HttpGet("clients/{clientID}/instances/{instanceID}/documents/{documentID}/info")]
        public virtual IActionResult GetDocumentInfo(string clientID, string instanceID, string documentID) =>
            configuration.Storage.Exists(Key(clientID, instanceID, documentID))
                ? Json(new { documentReady = true, documentMapAvailable = false, pageCount = 1 })
                : NotFound();

        /// <summary>
        /// pageNumber is ignored here apart from being echoed back: any page number returns the
        /// whole stored document as one table.
        /// </summary>
        [HttpGet("clients/{clientID}/instances/{instanceID}/documents/{documentID}/pages/{pageNumber}")]
        public virtual IActionResult GetPage(string clientID, string instanceID, string documentID, int pageNumber)
        {
            byte[] document = configuration.Storage.GetBytes(Key(clientID, instanceID, documentID));
            if (document == null) return NotFound();
            // A page of the interactive view: the rendered rows (CSV) as an HTML table.
            var html = new StringBuilder("<table>");
            foreach (string line in Encoding.UTF8.GetString(document).Split('\n').Where(l => l.Trim().Length > 0))
                html.Append("<tr>").Append(string.Concat(line.TrimEnd('\r').Split("\",\"").Select(c => "<td>" + WebUtility.HtmlEncode(c.Trim('"')) + "</td>"))).Append("</tr>");
            return Json(new { pageNumber, pageContent = html.Append("</table>").ToString() });
        }

        [HttpGet("clients/{clientID}/instances/{instanceID}/documents/{documentID}")]
        public virtual IActionResult GetDocument(string clientID, string instanceID, string documentID)
        {
            byte[] document = configuration.Storage.GetBytes(Key(clientID, instanceID, documentID));
            if (document == null) return NotFound();
            string name = Encoding.UTF8.GetString(configuration.Storage.GetBytes(Key(clientID, instanceID, documentID, "name")) ?? Encoding.UTF8.GetBytes("report"));
            return File(document, "application/octet-stream", name);
        }

        private ReportSource Resolve(ClientReportSource clientSource, OperationOrigin origin)
        {
            Dictionary<string, object> values = (clientSource.ParameterValues ?? new Dictionary<string, object>())
                .ToDictionary(p => p.Key, p => p.Value is JsonElement element ? (object)element.ToString() : p.Value);
            ReportSource source = configuration.ReportSourceResolver.Resolve(clientSource.Report, origin, values);
            source.Parameters.AddRange(values.Select(v => new Parameter(v.Key, v.Value)));
            return source;
        }

        private string Key(params string[] parts) => (configuration.HostAppId ?? "") + "/" + string.Join("/", parts);
    }
}
