/*
 * Answers two dispatcher dashboard queries by reading rental, work order and invoice date rows
 * from a company database context and working over the linked records. Both methods run the same
 * three-part date filter on each of the three date tables, load the linked records, and then merge
 * the three results. DispatchingLoadsStatuses counts records by load state and adds the three
 * counts together. DispatchingPopularEquipment collects the item ids from the record detail lines
 * and tallies how often each one occurs. Each call makes its own context from the injected
 * factory, so the two methods share no state and can be called in any order.
 */
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models.Statistics;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Data;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.AspNetCore.Identity.UI.Services;
using Microsoft.EntityFrameworkCore;
using OpenIddict.Abstractions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    [ExtendObjectType(typeof(Queries))]
    public partial class DispatcherQueries
    {
        /// <summary>
        /// Requires the Sales.Dispatcher.View policy. The result is one set of four totals, summed
        /// over rentals, work orders and invoices.
        /// </summary>
        [UseFiltering]
        [UseSorting]
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<LoadsStatuses> DispatchingLoadsStatuses([Service] IDbContextFactory<CompanyDbContext> contextFactory, System.DateTime startDate, System.DateTime endDate)
        {
            var context = contextFactory.CreateDbContext();
            // A row matches if its start date is the day startDate, or its end date is the day
            // endDate, or it starts on or after startDate and ends on or before endDate. For
            // example, with the range 1 to 10, rows for 1–4, 7–10 and 3–5 match, but a row for
            // 2–12 does not. The Include chain loads shipments, their loads and the load logs, so
            // the counts below can read them in memory.
            var rentals = await context.RentalDates.Where(r => r.StartDate.Date >= startDate && r.StartDate.Date <= startDate ||
                                                               r.EndDate.Date <= endDate && r.EndDate.Date >= endDate ||
                                                               r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)
                                                    .Include(d => d.Record)
                                                    .ThenInclude(r => r.Shipments)
                                                    .ThenInclude(d => d.Shipment)
                                                    .ThenInclude(d => d.Load)
                                                    .ThenInclude(d => d.Logs)
                                                    .Select(d => d.Record)
                                                    .ToListAsync();
            // For rentals only, TruckAssigned also counts the DriverAssigned state. Unassigned
            // counts records that have no shipment at all, whatever GetCount does with them.
            var rentalStatuses = new LoadsStatuses()
            {
                Loaded = rentals.GetCount("Loaded"),
                TruckAssigned = rentals.GetCount("TruckAssigned", "DriverAssigned"),
                Delivered = rentals.GetCount("Delivered"),
                Unassigned = rentals.Count(r => r.Shipments.Count == 0)
            };
            // Uses the same filter and loading chain as the rental query, applied to work order
            // dates.
            var workOrders = await context.WorkOrderDates.Where(r => r.StartDate.Date >= startDate && r.StartDate.Date <= startDate ||
                                                                         r.EndDate.Date <= endDate && r.EndDate.Date >= endDate ||
                                                                         r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)
                .Include(d => d.Record)
                .ThenInclude(r => r.Shipments)
                .ThenInclude(d => d.Shipment)
                .ThenInclude(d => d.Load)
                .ThenInclude(d => d.Logs)
                .Select(d => d.Record)
                .ToListAsync();
            // Unlike rentals, TruckAssigned here counts only the TruckAssigned state.
            var workOrderStatuses = new LoadsStatuses()
            {
                Loaded = workOrders.GetCount("Loaded"),
                TruckAssigned = workOrders.GetCount("TruckAssigned"),
                Delivered = workOrders.GetCount("Delivered"),
                Unassigned = workOrders.Count(r => r.Shipments.Count == 0)
            };
            // Uses the same filter and loading chain again, applied to invoice dates.
            var invoices = await context.InvoiceDates.Where(r => r.StartDate.Date >= startDate && r.StartDate.Date <= startDate ||
                                                                 r.EndDate.Date <= endDate && r.EndDate.Date >= endDate ||
                                                                 r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)
                                                    .Include(d => d.Record)
                                                    .ThenInclude(r => r.Shipments)
                                                    .ThenInclude(d => d.Shipment)
                                                    .ThenInclude(d => d.Load)
                                                    .ThenInclude(d => d.Logs)
                                                    .Select(d => d.Record)
                                                    .ToListAsync();
            // Counts invoice records by the same states as work orders, with TruckAssigned limited
            // to its own state.
            var invoiceStatuses = new LoadsStatuses()
            {
                Loaded = invoices.GetCount("Loaded"),
                TruckAssigned = invoices.GetCount("TruckAssigned"),
                Delivered = invoices.GetCount("Delivered"),
                Unassigned = invoices.Count(r => r.Shipments.Count == 0)
            };
            // Each field of the result is the sum of the three per-source counts. For example,
            // Loaded values of 2, 1 and 0 give Loaded = 3.
            return new LoadsStatuses()
            {
                Loaded = rentalStatuses.Loaded + workOrderStatuses.Loaded + invoiceStatuses.Loaded,
                Delivered = rentalStatuses.Delivered + workOrderStatuses.Delivered + invoiceStatuses.Delivered,
                TruckAssigned = rentalStatuses.TruckAssigned + workOrderStatuses.TruckAssigned + invoiceStatuses.TruckAssigned,
                Unassigned = rentalStatuses.Unassigned + workOrderStatuses.Unassigned + invoiceStatuses.Unassigned
            };
        }
        /// <summary>
        /// Both dates are optional and default to null, and they are passed straight into the same
        /// filter used above.
        /// </summary>
        [UseFiltering]
        [UseSorting]
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<PopularEquipment>> DispatchingPopularEquipment([Service] IDbContextFactory<CompanyDbContext> contextFactory, System.DateTime? startDate = null, System.DateTime? endDate = null)
        {
            var context = contextFactory.CreateDbContext();
            // SelectMany flattens the list to one item id per detail line, so an item that appears
            // on three lines of one record adds three entries. Null and empty ids are dropped
            // before the list is read.
            var rentals = await context.RentalDates.Where(r => r.StartDate.Date >= startDate && r.StartDate.Date <= startDate ||
                                                               r.EndDate.Date <= endDate && r.EndDate.Date >= endDate ||
                                                               r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)
                                                    .Include(d => d.Record)
                                                    .ThenInclude(r => r.Details)
                                                    .SelectMany(r => r.Record.Details.Select(d => d.ItemId)).Where(g => !string.IsNullOrEmpty(g)).ToListAsync();
            var workOrders = await context.WorkOrderDates.Where(r => r.StartDate.Date >= startDate && r.StartDate.Date <= startDate ||
                                                                     r.EndDate.Date <= endDate && r.EndDate.Date >= endDate ||
                                                                     r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)
                .Include(d => d.Record)
                .ThenInclude(r => r.Details)
                .SelectMany(r => r.Record.Details.Select(d => d.ItemId)).Where(c => !string.IsNullOrEmpty(c)).ToListAsync();
            // The rentals list is reused as the combined buffer, so after this line and the later
            // AddRange it holds the ids from all three sources.
            rentals.AddRange(workOrders);
            var invoices = await context.InvoiceDates.Where(r => r.StartDate.Date >= startDate && r.StartDate.Date <= startDate ||
                                                                 r.EndDate.Date <= endDate && r.EndDate.Date >= endDate ||
                                                                 r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)
                .Include(d => d.Record)
                .ThenInclude(r => r.Details)
                .SelectMany(r => r.Record.Details.Select(d => d.ItemId)).Where(c => !string.IsNullOrEmpty(c)).ToListAsync()
;
            rentals.AddRange(invoices);
            // Groups identical ids and counts them. For example, ids A, B, A give A with value 2
            // and B with value 1. The code applies no sort, so the list is neither ranked nor
            // limited.
            var items = rentals.GroupBy(g => g).Select(g => new PopularEquipment() { Name = g.Key, Value = g.Count() }).ToList();
            return items;
        }
    }
}
