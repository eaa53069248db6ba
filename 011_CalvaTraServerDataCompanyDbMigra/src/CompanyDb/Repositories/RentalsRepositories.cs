/*
 * Repositories over the rental tables of the company database. Each passes its context to the
 * shared base Repository, and only the rental repository replaces a method, loading a rental by id
 * together with its related rows.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Rentals;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Data.CompanyDb.Repositories
{
    /// <summary>Rental agreements; a rental by id comes with its customers, lines, charges, logs and contract.</summary>
    public class RentalsRepository : Repository<Rental, CompanyDbContext>
    {
        public RentalsRepository(CompanyDbContext context) : base(context)
        {
        }

        public override async Task<Rental> GetByIdAsync(string id, bool attach = true)
        {
            // AsSplitQuery sends each included collection as its own SQL query instead of one
            // join; in one query, a rental with 5 lines, 3 charges and 4 logs would come back as
            // 60 joined rows.
            var query = Get(true)
                .Include(r => r.Customer)
                .Include(r => r.ShippingCustomer)
                .Include(r => r.Details).ThenInclude(d => d.Item)
                .Include(r => r.Surcharges)
                .Include(r => r.Logs)
                .Include(r => r.Contract)
                .Include(r => r.ContractSignatures)
                .AsSplitQuery();
            // With attach false, the rental and its related rows are loaded untracked; an unknown
            // id gives null.
            return await (attach ? query : query.AsNoTracking()).FirstOrDefaultAsync(r => r.Id == id);
        }
    }

    /// <summary>The lines (rented items) of rentals.</summary>
    public class RentalItemsRepository : Repository<RentalDetail, CompanyDbContext>
    {
        public RentalItemsRepository(CompanyDbContext context) : base(context)
        {
        }
    }

    public class RentalContractsRepository : Repository<RentalContract, CompanyDbContext>
    {
        public RentalContractsRepository(CompanyDbContext context) : base(context)
        {
        }
    }

    public class RentalItemLogsRepository : Repository<RentalItemLog, CompanyDbContext>
    {
        public RentalItemLogsRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
