/*
 * GraphQL query fields for the dispatcher screen, each guarded by the "Sales.Dispatcher.View"
 * policy. The two statistics methods read work order, rental and invoice date rows and count them
 * per weekday name. The historic method compares three reference dates, and the daily method looks
 * at the next seven days. The remaining fields pass queryables from repositories or from a new
 * CompanyDbContext, so filtering, paging or projection can still be composed onto them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Trucking;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models.Statistics;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.Repositories;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    public partial class DispatcherQueries
    {
        [UseFiltering]
        [UseSorting]
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<HistoricLoads>> DispatchingHistoricLoads([Service] IDbContextFactory<CompanyDbContext> contextFactory, DateTime? date = null)
        {
            // A missing date falls back to the server's local current time. Every reference date
            // below is derived from it.
            date ??= DateTime.Now;
            CompanyDbContext context = contextFactory.CreateDbContext();

            List<HistoricLoads> loads = new();
            // The week number uses the FirstFourDayWeek rule with Sunday as first day, but it is
            // passed to ISOWeek, whose weeks run Monday to Sunday. For week 10, ToDateTime gives
            // the Sunday closing ISO week 10, and subtracting 7 gives the Sunday closing week 9.
            // The last-year date is the Sunday closing week 10 of the previous year.
            int weekOfYear = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date.Value, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Sunday);

            DateTime thisWeek = System.Globalization.ISOWeek.ToDateTime(date.Value.Year, weekOfYear, DayOfWeek.Sunday).AddDays(-7);
            DateTime lastYear = System.Globalization.ISOWeek.ToDateTime(date.Value.Year - 1, weekOfYear, DayOfWeek.Sunday);

            // Each source is queried for the same three dates and materialized, so the per-weekday
            // counting below runs in memory. The month comparison uses date minus 28 days, which
            // is the same weekday four weeks earlier.
            List<CalvaTra.DataModels.Rentals.RentalDate> thisWeekRentals = await context.RentalDates.AsQueryable().GetRentalsForDate(thisWeek).ToListAsync();
            List<CalvaTra.DataModels.Rentals.RentalDate> lastMonthRentals = await context.RentalDates.AsQueryable().GetRentalsForDate(date.Value.AddDays(-28)).ToListAsync();
            List<CalvaTra.DataModels.Rentals.RentalDate> lastYearRentals = await context.RentalDates.AsQueryable().GetRentalsForDate(lastYear).ToListAsync();

            List<CalvaTra.DataModels.WorkOrderDate> thisWeekWorkOrders = await context.WorkOrderDates.AsQueryable().GetWorkOrdersForDate(thisWeek).ToListAsync();
            List<CalvaTra.DataModels.WorkOrderDate> lastMonthWorkOrders = await context.WorkOrderDates.AsQueryable().GetWorkOrdersForDate(date.Value.AddDays(-28)).ToListAsync();
            List<CalvaTra.DataModels.WorkOrderDate> lastYearWorkOrders = await context.WorkOrderDates.AsQueryable().GetWorkOrdersForDate(lastYear).ToListAsync();

            List<CalvaTra.DataModels.InvoiceDate> thisWeekInvoices = await context.InvoiceDates.AsQueryable().GetInvoicesForDate(thisWeek).ToListAsync();
            List<CalvaTra.DataModels.InvoiceDate> lastMonthInvoices = await context.InvoiceDates.AsQueryable().GetInvoicesForDate(date.Value.AddDays(-28)).ToListAsync();
            List<CalvaTra.DataModels.InvoiceDate> lastYearInvoices = await context.InvoiceDates.AsQueryable().GetInvoicesForDate(lastYear).ToListAsync();

            // Enum.GetNames returns the seven DayOfWeek names in value order, Sunday through
            // Saturday. Each name becomes one entry, labelled with its first three letters, so
            // "Wednesday" becomes "Wed". Day, Month and Year each sum the rental, work order and
            // invoice counts for that name.
            foreach (string day in Enum.GetNames(typeof(DayOfWeek)))
            {
                loads.Add(new HistoricLoads()
                {
                    Label = day.Substring(0, 3),
                    Day = thisWeekRentals.GetDailyRentals(day) + thisWeekWorkOrders.GetDailyWorkOrders(day) + thisWeekInvoices.GetDailyInvoices(day),
                    Month = lastMonthRentals.GetDailyRentals(day) + lastMonthWorkOrders.GetDailyWorkOrders(day) + lastMonthInvoices.GetDailyInvoices(day),
                    Year = lastYearRentals.GetDailyRentals(day) + lastYearWorkOrders.GetDailyWorkOrders(day) + lastYearInvoices.GetDailyInvoices(day)
                });
            }

            return loads;
        }

        [UseFiltering]
        [UseSorting]
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<DailyLoad>> DispatchingDailyLoads([Service] IDbContextFactory<CompanyDbContext> contextFactory, DateTime? date = null)
        {
            CompanyDbContext context = contextFactory.CreateDbContext();
            date ??= DateTime.Now;
            // The window runs from midnight of date to futureDate.Date, which is midnight seven
            // days later. An EndDate on that last day only counts if it is exactly midnight.
            DateTime futureDate = date.Value.AddDays(7);

            // Rows are filtered in the database, then grouped in memory by weekday name and tagged
            // "o", "r" or "i". Because grouping is by name, a Monday start and an EndDate at the
            // following Monday's midnight land in the same "Monday" group.
            var dates = (await context.WorkOrderDates.Where(r => r.EndDate.Date >= date.Value.Date && r.EndDate <= futureDate.Date).ToListAsync()).GroupBy(s => s.EndDate.DayOfWeek.ToString()).Select(s =>
                new { Date = s.Key, Count = s.Count(), Type = "o" }).ToList();

            dates.AddRange((await context.RentalDates.Where(r => r.EndDate.Date >= date.Value.Date && r.EndDate <= futureDate.Date).ToListAsync()).GroupBy(s => s.EndDate.DayOfWeek.ToString()).Select(s =>
                new { Date = s.Key, Count = s.Count(), Type = "r" }).ToList());

            dates.AddRange((await context.InvoiceDates.Where(r => r.EndDate.Date >= date.Value.Date && r.EndDate <= futureDate.Date).ToListAsync()).GroupBy(s => s.EndDate.DayOfWeek.ToString()).Select(s =>
                new { Date = s.Key, Count = s.Count(), Type = "i" }).ToList());

            // Each source contributed at most one entry per weekday, so FirstOrDefault finds that
            // source's count, or 0 if it had none. Weekdays with no rows in any source are absent.
            // Order follows first appearance, with work order days first.
            return dates.GroupBy(d => d.Date).Select(d => new DailyLoad()
            {
                Day = d.Key,
                Invoices = d.FirstOrDefault(c => c.Type == "i")?.Count ?? 0,
                Rentals = d.FirstOrDefault(c => c.Type == "r")?.Count ?? 0,
                WorkOrders = d.FirstOrDefault(c => c.Type == "o")?.Count ?? 0,
            }).ToList();
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public bool? CanViewDispatcher()
        {
            // Always returns true once the policy passes, so a client can probe whether it has
            // dispatcher access.
            return true;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<Driver> DispatchingDrivers([Service] DriversRepository driversRepository)
        {
            return driversRepository.Get(true);
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<Vehicle> DispatchingVehicles([Service] VehiclesRepository vehiclesRepository)
        {
            return vehiclesRepository.Get(true);
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<Load> DispatchingLoads([Service] IDbContextFactory<CompanyDbContext> factory, DateTime startDate, DateTime endDate)
        {
            // Start is moved to midnight and end to 23:59:59. The filter also compares .Date, so
            // whole days are included either way.
            startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);

            // A load qualifies if any shipment falls in the day range, or if it has no shipments
            // at all. Results are ordered by Number.
            return factory.CreateDbContext().Loads.Where(l => l.Shipments.Any(s => s.Date.Date >= startDate.Date && s.Date.Date <= endDate.Date) || !l.Shipments.Any()).OrderBy(l => l.Number);
        }

        [UseFiltering]
        [UseSorting]
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<Load>> DispatchingSelectLoads(DateTime startDate, DateTime endDate, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            CompanyDbContext context = factory.CreateDbContext();
            // Uses the same filter as DispatchingLoads without normalizing the times; .Date still
            // makes both ends inclusive. Shipments are eagerly loaded and the list is
            // materialized, so the filtering and sorting middleware works on objects in memory.
            List<Load> loads = await context.Loads.Include(l => l.Shipments).Where(l => l.Shipments.Any(s => s.Date.Date >= startDate.Date && s.Date.Date <= endDate.Date) || !l.Shipments.Any()).ToListAsync();

            return loads;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<DispatcherPinConfiguration> DispatchingPinConfigurations([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            return factory.CreateDbContext().DispatcherPinConfigurations;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<DispatcherPinColor> DispatchingPinColors([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            return factory.CreateDbContext().DispatcherPinColors;
        }

        [Authorize(Policy = "Sales.Dispatcher.View")]
        public IQueryable<DispatcherPinIcon> DispatchingPinIcons([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // Icons come back with the highest Priority first.
            return factory.CreateDbContext().DispatcherPinIcons.OrderByDescending(i => i.Priority);
        }
    }
}
