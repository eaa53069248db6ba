/*
 * Carries a category's id, custom flag, name and notes as one flat item.
 */
namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class CategoryListItem
	{
		public string Id { get; set; }

		public bool IsCustom { get; set; }

		public string Name { get; set; }

		public string Notes { get; set; }
	}
}
