/*
 * Carries only a company's id and name.
 */
namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class CompanyListItem
	{
		public string Id { get; set; }

		public string Name { get; set; }
	}
}
