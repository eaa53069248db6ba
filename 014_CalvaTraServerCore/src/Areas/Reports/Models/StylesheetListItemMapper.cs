/*
 * Copies id, name, notes and custom flag between Stylesheet and StylesheetListItem. Each
 * one-argument Map creates a new target and fills it through the two-argument overload for that
 * direction.
 */
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class StylesheetListItemMapper : IMapper<StylesheetListItem, Stylesheet>
	{
		public Stylesheet Map(StylesheetListItem source)
		{
			Stylesheet target = new Stylesheet();
			Map(source, target);
			return target;
		}

		public StylesheetListItem Map(Stylesheet source)
		{
			StylesheetListItem target = new StylesheetListItem();
			Map(source, target);
			return target;
		}

		public void Map(Stylesheet source, StylesheetListItem target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.IsCustom = source.IsCustom;
		}

		public void Map(StylesheetListItem source, Stylesheet target)
		{
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.Id = source.Id;
			target.IsCustom = source.IsCustom;
		}
	}
}
