/*
 * Carries a stylesheet's id, name, notes and custom flag for one list entry.
 */
namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class StylesheetListItem
	{
		public string Id { get; set; }

		/// <summary>
		/// The setter is internal, so only code in this assembly, such as the mapper, can set the
		/// flag.
		/// </summary>
		public bool IsCustom { get; internal set; }

		public string Name { get; set; }

		public string Notes { get; set; }
	}
}
