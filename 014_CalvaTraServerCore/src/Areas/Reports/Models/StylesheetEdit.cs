/*
 * Carries a stylesheet's id, name and notes for editing.
 */
namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class StylesheetEdit
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Notes { get; set; }
	}
}
