/*
 * Report ids travel in URLs as base64 of the JSON {Id, Custom}, and EncodeReportId and
 * DecodeReportId undo each other. FormatReportURL builds either a PDF download link or a viewer
 * link from a report and its stored parameter string.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Http.Extensions;
using Newtonsoft.Json;
using System.Linq;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Server.Core.Areas.Reports.Services
{
	public static class ReportQueryHelpers
	{
		public static ReportId DecodeReportId(this string id, bool unescaped = false)
		{
			// With unescaped set, percent-escapes are undone first, because base64's '+', '/' and
			// '=' can arrive escaped in a URL. Invalid base64 throws FormatException.
			string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(unescaped ? Uri.UnescapeDataString(id) : id));
			return JsonConvert.DeserializeObject<ReportId>(decoded);
		}

		public static string EncodeReportId(this string id, bool custom)
		{
			ReportId reportId = new ReportId { Id = id, Custom = custom };
			string json = JsonConvert.SerializeObject(reportId);
			byte[] bytes = Encoding.UTF8.GetBytes(json);
			return Convert.ToBase64String(bytes);
		}

		public static string FormatReportURL(Report report, string parameters, string output)
		{ 
			QueryBuilder query = new QueryBuilder(ParseParameters(parameters));
			string id = EncodeReportId(report.Id, report.IsCustom);
			// "pdf" in any case goes to the download API; "screen" and every other value go to the
			// viewer page. A null output throws.
			switch (output.ToLower())
			{
				case "pdf":
					return $"/api/reports/download/{id}.pdf{query.ToString()}";
				case "screen":
				default:
					return $"/reports/viewer/{id}{query.ToString()}";
			}
		}

		public static IEnumerable<KeyValuePair<string, string>> ParseParameters(string parameters)
		{
			// Every "id" key, in any case, is dropped so the query cannot carry a second id beside
			// the encoded one. Repeated keys become one comma-joined value, so "a=1&ID=2&a=3"
			// yields only a="1,3".
			return QueryHelpers.ParseQuery(parameters).Where(pair => !string.Equals(pair.Key, "id", StringComparison.OrdinalIgnoreCase))
				.Select(pair => new KeyValuePair<string, string>(pair.Key, pair.Value.ToString()));
		}
	}

	public class ReportId
	{
		public string Id { get; set; }

		public bool Custom { get; set; }
	}
}
