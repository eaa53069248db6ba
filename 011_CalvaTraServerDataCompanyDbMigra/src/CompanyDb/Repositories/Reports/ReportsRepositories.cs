using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Reports;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Data.CompanyDb.Repositories.Reports
{
    /// <summary>Report definitions; a report is keyed by its id and whether it is a custom one.</summary>
    public class ReportsRepository : Repository<Report, CompanyDbContext>
    {
        public ReportsRepository(CompanyDbContext context) : base(context)
        {
        }

        public Report GetById(string id, bool attach, bool custom)
        {
            var query = Get(true).Where(r => r.Id == id && r.IsCustom == custom);
            return (attach ? query : query.AsNoTracking()).FirstOrDefault();
        }

        public async Task<Report> GetByIdAsync(string id, bool attach, bool custom)
        {
            var query = Get(true).Where(r => r.Id == id && r.IsCustom == custom);
            return await (attach ? query : query.AsNoTracking()).FirstOrDefaultAsync();
        }

        public async Task<Report> DeleteAsync(string id, bool custom, bool saveNow)
        {
            return await DeleteAsync(await GetByIdAsync(id, true, custom), saveNow);
        }
    }

    /// <summary>The log of report runs.</summary>
    public class ReportLogsRepository : Repository<Log, CompanyDbContext>
    {
        public ReportLogsRepository(CompanyDbContext context) : base(context)
        {
        }
    }

    /// <summary>Report categories.</summary>
    public class CategoriesRepository : Repository<Category, CompanyDbContext>
    {
        public CategoriesRepository(CompanyDbContext context) : base(context)
        {
        }
    }

    /// <summary>Report stylesheets.</summary>
    public class StylesheetsRepository : Repository<Stylesheet, CompanyDbContext>
    {
        public StylesheetsRepository(CompanyDbContext context) : base(context)
        {
        }

        public new async Task<Stylesheet> AddAsync(Stylesheet model, bool autoSave = true)
        {
            return await base.AddAsync(model, autoSave);
        }

        /// <summary>
        /// Saves the stylesheet. By id: its values are copied onto the stored row; otherwise the given object itself is
        /// saved (attached as modified when it is not tracked).
        /// </summary>
        public async Task<Stylesheet> UpdateAsync(Stylesheet model, bool updateBasedOnId = true)
        {
            if (updateBasedOnId)
            {
                return await base.UpdateAsync(model);
            }
            if (context.Entry(model).State == EntityState.Detached)
            {
                context.ReportStylesheets.Update(model);
            }
            model.Updated = System.DateTime.Now;
            await context.SaveChangesAsync();
            return model;
        }
    }
}
