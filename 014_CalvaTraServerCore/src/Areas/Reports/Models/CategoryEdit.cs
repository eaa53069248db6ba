/*
 * Carries a report category's id, name, notes and custom flag for editing.
 */
namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class CategoryEdit
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Notes { get; set; }

		public bool IsCustom { get; set; }
	}
}
