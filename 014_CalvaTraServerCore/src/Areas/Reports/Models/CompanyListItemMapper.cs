/*
 * Copies id and name between Company and CompanyListItem. Each one-argument Map creates a new
 * target and delegates to the two-argument overload for the same direction.
 */
using CalvaTra.Server.Core.Data.Models.Companies;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class CompanyListItemMapper : IMapper<Company, CompanyListItem>
	{
		public CompanyListItem Map(Company source)
		{
			CompanyListItem target = new CompanyListItem();
			this.Map(source, target);
			return target;
		}

		public Company Map(CompanyListItem source)
		{
			Company target = new Company();
			this.Map(source, target);
			return target;
		}

		public void Map(CompanyListItem source, Company target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
		}

		public void Map(Company source, CompanyListItem target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
		}
	}
}
