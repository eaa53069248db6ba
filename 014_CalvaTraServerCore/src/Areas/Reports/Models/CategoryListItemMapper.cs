/*
 * Converts between Category and CategoryListItem, copying id, name, notes and custom flag each
 * way. The one-argument overloads create the target and fill it through the two-argument ones.
 */
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class CategoryListItemMapper : IMapper<Category, CategoryListItem>
	{
		public CategoryListItem Map(Category source)
		{
			CategoryListItem target = new CategoryListItem();
			this.Map(source, target);
			return target;
		}

		public Category Map(CategoryListItem source)
		{
			Category target = new Category();
			this.Map(source, target);
			return target;
		}

		/// <summary>
		/// The reverse direction fills only these four fields of a new or given Category.
		/// </summary>
		public void Map(CategoryListItem source, Category target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.IsCustom = source.IsCustom;
		}

		public void Map(Category source, CategoryListItem target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.IsCustom = source.IsCustom;
		}
	}
}
