/*
 * Flattens a report into one item. Its category ids and names are held as two lists filled in the
 * same order, and its default parameters are kept as one string.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class ReportListItem
	{
		public List<string> CategoryIds { get; set; }

		public List<string> CategoryNames { get; set; }

		public string CramId { get; set; }

		public int PrintChannelId { get; set; }

		public string Id { get; set; }

		public bool IsCustom { get; set; }

		public string Name { get; set; }

		public string Notes { get; set; }

		public string DefaultParameters { get; set; }
	}
}
