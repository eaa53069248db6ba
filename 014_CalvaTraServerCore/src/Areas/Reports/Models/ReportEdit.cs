/*
 * Carries a report's editable fields, with CramId labelled "Cram Report Id" for display.
 */
using System.ComponentModel;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class ReportEdit
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Notes { get; set; }
		
		[DisplayName("Cram Report Id")]
		public string CramId { get; set; }

		public bool IsCustom { get; set; }
	}
}
