/*
 * Copies all four category fields between Category and CategoryEdit in either direction. Each
 * one-argument Map creates a new target and fills it through the matching two-argument overload.
 */
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class CategoryEditMapper : IMapper<CategoryEdit, Category>
	{
		public Category Map(CategoryEdit source)
		{
			Category target = new Category();
			this.Map(source, target);
			return target;
		}

		public CategoryEdit Map(Category source)
		{
			CategoryEdit target = new CategoryEdit();
			this.Map(source, target);
			return target;
		}

		public void Map(Category source, CategoryEdit target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.IsCustom = source.IsCustom;
		}

		/// <summary>
		/// Id is copied back as well, so the edit model decides which category record is written.
		/// </summary>
		public void Map(CategoryEdit source, Category target)
		{
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.Id = source.Id;
			target.IsCustom = source.IsCustom;
		}
	}
}
