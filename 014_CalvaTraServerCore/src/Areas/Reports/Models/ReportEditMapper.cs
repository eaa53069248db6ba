/*
 * Copies id, name, notes, CramId and custom flag between Report and ReportEdit in either
 * direction. Each one-argument Map creates a new target and delegates to the matching two-argument
 * overload.
 */
using CalvaTra.DataModels.Reports;
using SolidMapper;

namespace CalvaTra.Server.Core.Areas.Reports.Models
{
	public class ReportEditMapper : IMapper<ReportEdit, Report>
	{
		public Report Map(ReportEdit source)
		{
			Report target = new Report();
			this.Map(source, target);
			return target;
		}

		public ReportEdit Map(Report source)
		{
			ReportEdit target = new ReportEdit();
			this.Map(source, target);
			return target;
		}

		public void Map(Report source, ReportEdit target)
		{
			target.Id = source.Id;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.CramId = source.CramId;
			target.IsCustom = source.IsCustom;
		}

		/// <summary>
		/// Only these five fields are set, so any other data already on the target Report is left
		/// as it was.
		/// </summary>
		public void Map(ReportEdit source, Report target)
		{
			target.CramId = source.CramId;
			target.Name = source.Name;
			target.Notes = source.Notes;
			target.Id = source.Id;
			target.IsCustom = source.IsCustom;
		}
	}
}
