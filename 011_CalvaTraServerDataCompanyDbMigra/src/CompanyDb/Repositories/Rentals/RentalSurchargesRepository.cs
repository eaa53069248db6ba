using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Rentals;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Data.CompanyDb.Repositories.Rentals
{
    /// <summary>The extra charges of rentals.</summary>
    public class RentalSurchargesRepository : Repository<RentalSurcharge, CompanyDbContext>
    {
        public RentalSurchargesRepository(CompanyDbContext context) : base(context)
        {
        }

        public override async Task<RentalSurcharge> GetByIdAsync(string id, bool attach = true)
        {
            var query = Get(true).Include(c => c.Item);
            return await (attach ? query : query.AsNoTracking()).FirstOrDefaultAsync(c => c.Id == id);
        }

        /// <summary>Adds and saves the charge; it is returned either way.</summary>
        public new async Task<RentalSurcharge> AddAsync(RentalSurcharge model, bool returnInsert = false)
        {
            return await base.AddAsync(model, true);
        }

        /// <summary>Saves the charge's values; with <paramref name="tracking"/> false the saved row is left untracked.</summary>
        public new async Task<RentalSurcharge> UpdateAsync(RentalSurcharge model, bool returnUpdated = true, bool tracking = true)
        {
            var updated = await base.UpdateAsync(model, true, false);
            if (!tracking && !ReferenceEquals(updated, model))
            {
                context.Entry(updated).State = EntityState.Detached;
            }
            return updated;
        }
    }
}
