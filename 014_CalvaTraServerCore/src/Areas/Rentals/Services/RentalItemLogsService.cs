/*
 * Reads and writes rental item logs through RentalItemLogsRepository and its EF Core context. Add
 * and update save through the repository and then reload the record by id with its Item navigation
 * included, so callers get back the stored row rather than the object they passed in. The other
 * methods query logs by id, by rental, by item, or as the newest log per item or per rental.
 */
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Collections.Generic;


namespace CalvaTra.Server.Core.Areas.Rentals.Services
{
    public class RentalItemLogsService
    {
        private readonly RentalItemLogsRepository repository;
        private readonly RentalSurchargesService surchargesService;
        private readonly RentalsService rentalsService;

        public RentalItemLogsService(RentalItemLogsRepository repository, RentalSurchargesService surchargesService, RentalsService rentalsService)
        {
            this.repository = repository;
            this.surchargesService = surchargesService;
            this.rentalsService = rentalsService;
        }

        public async Task<RentalItemLog> AddAsync(RentalItemLog RentalItemLog)
        {
            
            var addedResponse = await this.repository.AddAsync(RentalItemLog);
            // Detaching first makes the following tracking query build a fresh instance from the
            // database with Item loaded. Without it, EF would hand back the same tracked object
            // the caller passed in.
            this.repository.context.Entry(RentalItemLog).State = EntityState.Detached;
            var resp = await this.GetByIdAsync(addedResponse.Id);
            return resp;
        }

        public async Task DeleteAsync(string id)
        {
            await this.repository.DeleteAsync(id);
        }

        public async Task<RentalItemLog> GetByIdAsync(string id)
        {
            // Returns null when no log has this id.
            var resp = await this.repository.Get().Where(l => l.Id == id).Include(l => l.Item).FirstOrDefaultAsync();
            return resp;
        }

        public async Task<List<RentalItemLog>> GetByRentalIdAsync(string id)
        {
            var resp = await this.repository.Get().Where(l => l.RentalId == id).Include(l => l.Item).ToListAsync();
            return resp;
        }

        public async Task<List<RentalItemLog>> GetByItemIdAsync(string itemId)
        {
            // Unlike the id and rental queries, this one leaves Item unloaded.
            var resp = await this.repository.Get().Where(l => l.ItemId == itemId).ToListAsync();
            return resp;
        }

        public async Task<RentalItemLog> UpdateAsync(RentalItemLog RentalItemLog)
        {
            // Any non-empty maintenance note forces the status to Cleaning, overriding whatever
            // status the caller set. A null or empty note leaves the status unchanged.
            if(!string.IsNullOrEmpty(RentalItemLog.MaintenanceNotes))
            {
                RentalItemLog.Status = RentalServiceStatus.Cleaning;
            }
            await this.repository.UpdateAsync(RentalItemLog);
            this.repository.context.Entry(RentalItemLog).State = EntityState.Detached;
            var resp = await this.GetByIdAsync(RentalItemLog.Id);
            return resp;
        }

        public async Task<List<RentalItemLog>> GetLastLogsAsync()
        {
            // row_number ranks each item's logs newest first by added, and keeping rank 1 returns
            // one log per item: the most recent one. Items with no logs are absent, and Item is
            // not loaded here.
            var logs = await this.repository.context.RentalItemLogs.FromSqlInterpolated($"WITH all_ids AS (SELECT id, row_number() OVER(PARTITION BY item_id ORDER BY added DESC) as row_number FROM rental_item_logs) SELECT * FROM rental_item_logs WHERE rental_item_logs.id IN (SELECT id FROM all_ids WHERE row_number = 1);").ToListAsync();
            return logs;
        }

        public async Task<RentalItemLog> GetLastLogAsync(string rentalId)
        {
            // Ordered ascending by Added, the last row is the newest log for the rental. The
            // result is null when the rental has no logs.
            var resp = await this.repository.Get().Where(r => r.RentalId == rentalId).OrderBy(a => a.Added).LastOrDefaultAsync();
            return resp;
        }
    }
}
