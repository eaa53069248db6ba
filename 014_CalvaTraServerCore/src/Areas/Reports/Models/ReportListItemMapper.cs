/*
 * Converts between Report and ReportListItem. Going to the list item, it also flattens the
 * report's category links into id and name lists. Going back, it copies only the scalar fields.
 */
using System.Linq;
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class ReportListItemMapper : IMapper<ReportListItem, Report>
	{
		public Report Map(ReportListItem source)
		{
			Report target = new Report();
			this.Map(source, target);
			return target;
		}

		public ReportListItem Map(Report source)
		{
			ReportListItem target = new ReportListItem();
			this.Map(source, target);
			return target;
		}

		public void Map(Report source, ReportListItem target)
		{
			target.CramId = source.CramId;
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.DefaultParameters = source.DefaultParameters;
			target.IsCustom = source.IsCustom;
			// Both lists are null when CategoryLinks is null; otherwise they have one entry per
			// link, in link order.
			target.CategoryIds = source.CategoryLinks?.Select(l => l.CategoryId).ToList();
			// A link whose Category was not loaded yields the placeholder name "Report Cats not
			// included" instead of failing.
			target.CategoryNames = source.CategoryLinks?.Select(l => l.Category?.Name ?? "Report Cats not included").ToList();
			target.PrintChannelId = source.PrintChannelId;
		}

		/// <summary>
		/// CategoryIds and CategoryNames are not read here, so category links on the target stay
		/// untouched.
		/// </summary>
		public void Map(ReportListItem source, Report target)
		{
			target.CramId = source.CramId;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.IsCustom = source.IsCustom;
			target.DefaultParameters = source.DefaultParameters;
			target.Id = source.Id;
			target.PrintChannelId = source.PrintChannelId;
		}
	}
}
