/*
 * A JSON API for the rental notifications dashboard, reading the company database through the
 * request's CompanyDbContext. Unread SMS messages, unbilled surcharges and unbilled rentals each
 * come from one query. The unbilled checks look for an invoice whose slip number is built from the
 * rental number. The maintenance list starts from RentalItemLogsService, keeps the logs with the
 * two statuses, and joins them in memory to items and rentals loaded by id.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers
{
    /// <summary>
    /// The four lists of the notifications dashboard (/rentals/notifications), each a plain array.
    /// A rental is billed by the invoice with slip number "R-{Number}", its surcharges by "R+{Number}".
    /// </summary>
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    public class NotificationsController : Controller
    {
        private readonly CompanyDbContext context;
        /// <summary>
        /// Supplies the newest log of each item that the maintenance list starts from.
        /// </summary>
        private readonly RentalItemLogsService logsService;

        public NotificationsController(CompanyDbContext context, RentalItemLogsService logsService)
        {
            this.context = context;
            this.logsService = logsService;
        }

        /// <summary>Messages nobody has read yet.</summary>
        [HttpGet("sms")]
        public async Task<JsonResult> SmsAsync()
        {
            // Oldest unread first. Only the listed columns are selected. Reading does not mark the
            // messages as viewed.
            var messages = await context.SMSMessages.Where(m => !m.WasViewed).OrderBy(m => m.Added)
                .Select(m => new { m.Id, m.TransactionId, m.TableName, m.FromName, m.FromNumber, m.Body })
                .ToListAsync();
            return Json(messages);
        }

        /// <summary>Rentals with surcharges and no surcharges invoice.</summary>
        [HttpGet("unbilledSurcharges")]
        public async Task<JsonResult> UnbilledSurchargesAsync()
        {
            // The NOT EXISTS check runs in SQL for each rental. For rental number 1042 it looks
            // for an invoice with slip number "R+1042", and any such invoice removes the rental
            // from the list.
            var rentals = await context.Rentals.Include(r => r.Customer).Include(r => r.Surcharges)
                .Where(r => r.Surcharges.Any())
                .Where(r => !context.Invoice.Any(i => i.SlipNumber == "R+" + r.Number))
                .OrderBy(r => r.PickupDate)
                .ToListAsync();
            // Surcharges were loaded with Include, so the sum runs in memory over every surcharge
            // of the rental. A rental without a customer gets an empty name.
            return Json(rentals.Select(r => new
            {
                r.Number,
                Name = r.Customer != null ? r.Customer.Name : "",
                Charges = r.Surcharges.Sum(s => s.ExtendedPrice),
                RentalId = r.Id,
                r.PickupDate,
            }));
        }

        /// <summary>Rentals checked back in with no rental invoice.</summary>
        [HttpGet("unbilledRentals")]
        public async Task<JsonResult> UnbilledRentalsAsync()
        {
            // Only CheckedIn rentals are listed. A rental with any invoice slip "R-{Number}"
            // counts as billed, whatever that invoice's amount.
            var rentals = await context.Rentals.Include(r => r.Customer)
                .Where(r => r.Status == RentalStatus.CheckedIn)
                .Where(r => !context.Invoice.Any(i => i.SlipNumber == "R-" + r.Number))
                .OrderBy(r => r.PickupDate)
                .ToListAsync();
            return Json(rentals.Select(r => new
            {
                r.Number,
                Name = r.Customer != null ? r.Customer.Name : "",
                r.PickupDate,
                RentalId = r.Id,
            }));
        }

        /// <summary>Items whose newest log says they came back (Good) or need work (Cleaning): not in service yet.</summary>
        [HttpGet("maintenance")]
        public async Task<JsonResult> MaintenanceAsync()
        {
            // The status filter runs in memory on the service's result, not in SQL.
            var logs = (await logsService.GetLastLogsAsync())
                .Where(l => l.Status == RentalServiceStatus.Good || l.Status == RentalServiceStatus.Cleaning)
                .ToList();
            var itemIds = logs.Select(l => l.ItemId).ToList();
            var rentalIds = logs.Select(l => l.RentalId).ToList();
            // Contains over the id lists becomes an IN clause, so items and rentals are read in
            // two queries however many logs there are.
            var items = await context.Item.Where(i => itemIds.Contains(i.Id)).ToListAsync();
            var rentals = await context.Rentals.Where(r => rentalIds.Contains(r.Id)).ToListAsync();
            // Each log is matched by scanning the loaded lists. A missing rental or item gives a
            // null RentalNumber or ItemDescription, and the log is still listed.
            return Json(logs.Select(l => new
            {
                l.ItemId,
                l.RentalId,
                RentalNumber = rentals.FirstOrDefault(r => r.Id == l.RentalId)?.Number,
                ItemDescription = items.FirstOrDefault(i => i.Id == l.ItemId)?.Description,
                l.Hours,
                l.MaintenanceNotes,
            }));
        }
    }
}
