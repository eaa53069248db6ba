/*
 * Copies id, name and notes between Stylesheet and StylesheetEdit. The Stylesheet's IsCustom is
 * neither read nor set, because the edit model has no such field.
 */
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class StylesheetEditMapper : IMapper<StylesheetEdit, Stylesheet>
	{
		public Stylesheet Map(StylesheetEdit source)
		{
			Stylesheet target = new Stylesheet();
			Map(source, target);
			return target;
		}

		public StylesheetEdit Map(Stylesheet source)
		{
			StylesheetEdit target = new StylesheetEdit();
			Map(source, target);
			return target;
		}

		public void Map(Stylesheet source, StylesheetEdit target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
		}

		/// <summary>
		/// When mapping onto an existing Stylesheet, its IsCustom keeps its prior value.
		/// </summary>
		public void Map(StylesheetEdit source, Stylesheet target)
		{
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.Id = source.Id;
		}
	}
}
