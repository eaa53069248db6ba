/*
 * Builds the dispatcher map's pins for a date range as a GraphQL query on the partial
 * DispatcherQueries class. GetDispatcherMapResult loads the caller's pin rules once. It then runs
 * whichever of the invoice, work order and rental loaders were asked for, and each appends one
 * AddressGrouping per matching record to a shared list. Each loader reads untracked records whose
 * dates overlap the range, takes a location and an address from the ship-to or customer record,
 * and builds one pin detail per shipment from its group's rules. Work orders and rentals with no
 * shipment get a placeholder shipment, so they still get one pin detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HotChocolate;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using HotChocolate.Types;
using System.Security.Claims;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    public partial class DispatcherQueries
    {
        /// <summary>
        /// Pull Dispatcher Map Results
        /// </summary>
        public async Task<IEnumerable<PointOfInterest>> GetDispatcherMapResult(
            [Service] IDbContextFactory<CompanyDbContext> factory,
            string mode,
            DateTime startDate,
            DateTime endDate,
            [Service] UserManager<User> userManager,
            ClaimsPrincipal claimsPrincipal,
            bool includeInvoices = false,
            bool includeWorkOrders = false,
            bool includeRentals = false)
        {
            // All three loaders append to this list; with no include flag set the query returns it
            // empty.
            var result = new List<PointOfInterest>();
            // Only the work order and rental loaders use this single instance, for placeholder
            // Ids; invoices never do.
            var random = new Random();

            // Pin settings are loaded once and shared by all three groups. Each group reads its
            // own key (an empty list when the group has no rule).
            var configs = await GetDispatcherPinConfigurations(factory, mode, userManager, claimsPrincipal);

            // The loaders run one after another, so pins come out grouped: invoices, then work
            // orders, then rentals.
            if (includeInvoices) await GetInvoices(factory, mode, startDate, endDate, configs, result);
            if (includeWorkOrders) await GetWorkOrders(factory, mode, startDate, endDate, configs, result, random);
            if (includeRentals) await GetRentals(factory, mode, startDate, endDate, configs, result, random);

            // The entries are AddressGrouping objects returned as their base PointOfInterest.
            return result;
        }

        /// <summary>
        /// The pin rules that apply to the caller (those with no UserId, which are company wide, and the
        /// caller's own), with their colour and icon, keyed by the group they are for ("invoices",
        /// "work_orders", "rentals"). Rules with no group are left out.
        /// </summary>
        async Task<Dictionary<string, List<DispatcherPinConfiguration>>> GetDispatcherPinConfigurations(IDbContextFactory<CompanyDbContext> factory, string mode, UserManager<User> userManager, ClaimsPrincipal claimsPrincipal)
        {
            // With no matching account, userId is null and only rules whose UserId is null or
            // empty match.
            var user = await userManager.GetUserAsync(claimsPrincipal);
            string userId = user?.Id;
            // The owner filter and the Color and Icon loads run in the database. The null-Type
            // filter and the grouping run in memory after ToListAsync, so a key's list mixes
            // company-wide rules and the caller's own.
            var configs = (await factory.CreateDbContext().DispatcherPinConfigurations.AsNoTracking()
                    .Where(c => string.IsNullOrEmpty(c.UserId) || c.UserId == userId)
                    .Include(c => c.Color)
                    .Include(c => c.Icon)
                    .ToListAsync())
                .Where(c => c.Type != null)
                .GroupBy(c => c.Type)
                .ToDictionary(g => g.Key, g => g.ToList());
            // A group with no rule gets an empty list (plain pins), as the pin details expect.
            foreach (var type in new[] { "invoices", "work_orders", "rentals" })
                configs.TryAdd(type, new List<DispatcherPinConfiguration>());
            // All three keys are now present, so the loaders' configs[...] lookups cannot throw
            // KeyNotFoundException; other keys may exist but are not read here.
            return configs;
        }

        /// <summary>
        /// Adds one pin per invoice, not per shipment; an invoice with no shipments gets no
        /// placeholder, so its PinDetails is empty.
        /// </summary>
        async Task GetInvoices(IDbContextFactory<CompanyDbContext> factory, string mode, DateTime startDate, DateTime endDate, Dictionary<string, List<DispatcherPinConfiguration>> configs, List<PointOfInterest> addresses)
        {
            // A record matches when any of its dates overlaps the range by calendar day, with
            // times dropped by .Date. Every date counts when mode is "both"; any other mode counts
            // only "Delivery" dates. For a range from day 3 to day 5, a date from day 1 to day 4
            // matches on its end, and one from day 1 to day 9 matches by spanning the range. A
            // date from day 6 to day 7 does not match.
            var invoices = await factory.CreateDbContext().Invoice.AsNoTracking()
                .Include(i => i.Dates)
                .Include(s => s.Shipments).ThenInclude(s => s.Shipment)
                .Include(i => i.ShipToName).ThenInclude(c => c.ZipCode)
                .Include(i => i.ShipToName).ThenInclude(c => c.Locations)
                .Include(i => i.Customer).ThenInclude(c => c.ZipCode)
                .Include(i => i.Customer).ThenInclude(c => c.Locations)
                .Where(i => i.Dates.Where(d => (mode == "both" || d.Type == "Delivery")).Any(d => (d.StartDate.Date >= startDate.Date && d.StartDate.Date <= endDate.Date) || (d.EndDate.Date <= endDate.Date && d.EndDate.Date >= startDate.Date) || (d.StartDate.Date <= startDate.Date && d.EndDate.Date >= endDate.Date))).ToListAsync();

            foreach (var invoice in invoices)
            {

                // Locations come from ShipToName unless it or its Locations list is null, and only
                // then from Customer; an empty list gives null and a 0,0 pin.
                var l = invoice.ShipToName?.Locations == null ? invoice.Customer.Locations.FirstOrDefault() : invoice.ShipToName.Locations.FirstOrDefault();
                // Longitude is read from Coordinates.Y and Latitude from X. The address uses a
                // different test: ShipToName is taken only when its ZipCode is loaded, so a
                // ship-to with locations but no zip code gets its own coordinates and the
                // customer's address.
                addresses.Add(new AddressGrouping()
                {
                    Longitude = l?.Coordinates?.Y ?? 0,
                    Latitude = l?.Coordinates?.X ?? 0,
                    Address = invoice.ShipToName?.ZipCode == null ? (invoice.Customer?.StreetAddress, invoice.Customer?.ZipCode) : (invoice.ShipToName.StreetAddress, invoice.ShipToName.ZipCode),

                    TransactionShipments = new(invoice.Shipments),
                    PinDetails = invoice.Shipments.Select(s => Extensions.GetInvoicePinDetails(invoice, s.Shipment, configs["invoices"].ToList())).ToList()
                });
            }
        }

        /// <summary>
        /// Uses the same query and pin shape as invoices against WorkOrder, but every work order
        /// yields at least one pin detail.
        /// </summary>
        async Task GetWorkOrders(IDbContextFactory<CompanyDbContext> factory, string mode, DateTime startDate, DateTime endDate, Dictionary<string, List<DispatcherPinConfiguration>> configs, List<PointOfInterest> addresses, Random random)
        {
            var workOrders = await factory.CreateDbContext().WorkOrder.AsNoTracking()
                .Include(i => i.Dates)
                .Include(s => s.Shipments).ThenInclude(s => s.Shipment)
                .Include(i => i.ShipToName).ThenInclude(c => c.ZipCode)
                .Include(i => i.ShipToName).ThenInclude(c => c.Locations)
                .Include(i => i.Customer).ThenInclude(c => c.ZipCode)
                .Include(i => i.Customer).ThenInclude(c => c.Locations)
                .Where(i => i.Dates.Where(d => (mode == "both" || d.Type == "Delivery")).Any(d => (d.StartDate.Date >= startDate.Date && d.StartDate.Date <= endDate.Date) || (d.EndDate.Date <= endDate.Date && d.EndDate.Date >= startDate.Date) || (d.StartDate.Date <= startDate.Date && d.EndDate.Date >= endDate.Date))).ToListAsync();

            foreach (var w in workOrders)
            {
                // A work order with no shipments still gets one entry, so one pin detail is built
                // for it.
                if (w.Shipments.Count == 0)
                {
                    // The placeholder lives only in this result, since the records were loaded
                    // untracked and nothing here saves them. Its Shipment is not set here, so the
                    // pin detail is built from whatever Shipment holds by default.
                    w.Shipments = new()
                    {
                        new()
                        {
                            // The Id is a random non-negative integer as text, so it differs from
                            // call to call.
                            Id = random.Next().ToString(),
                            WorkOrder = w,
                            WorkOrderId = w.Id
                        }
                    };
                }
                // The ship-to name's locations are used whenever the list is loaded, even if
                // empty, in which case l is null and the pin falls back to 0,0. Only when
                // ShipToName is null does it use Customer, which must then be present.
                var l = w.ShipToName?.Locations == null ? w.Customer.Locations.FirstOrDefault() : w.ShipToName.Locations.FirstOrDefault();
                // Coordinates and address are chosen between ShipToName and Customer by the same
                // two tests as for invoices.
                addresses.Add(new AddressGrouping()
                {
                    Longitude = l?.Coordinates?.Y ?? 0,
                    Latitude = l?.Coordinates?.X ?? 0,
                    Address = w.ShipToName?.ZipCode == null ? (w.Customer?.StreetAddress, w.Customer?.ZipCode) : (w.ShipToName.StreetAddress, w.ShipToName.ZipCode),

                    TransactionShipments = new(w.Shipments),
                    PinDetails = w.Shipments.Select(s => Extensions.GetWorkOrderPinDetails(w, s.Shipment, configs["work_orders"].ToList())).ToList()
                });
            }
        }

        /// <summary>
        /// Works like the work order loader, but the ship-to record is ShippingCustomer and the
        /// placeholder links back through Rental and RentalId.
        /// </summary>
        async Task GetRentals(IDbContextFactory<CompanyDbContext> factory, string mode, DateTime startDate, DateTime endDate, Dictionary<string, List<DispatcherPinConfiguration>> configs, List<PointOfInterest> addresses, Random random)
        {
            var rentals = await factory.CreateDbContext().Rentals.AsNoTracking()
                .Include(r => r.Dates)
                .Include(r => r.Shipments).ThenInclude(s => s.Shipment)
                .Include(r => r.ShippingCustomer).ThenInclude(c => c.ZipCode)
                .Include(r => r.ShippingCustomer).ThenInclude(c => c.Locations)
                .Include(r => r.Customer).ThenInclude(c => c.ZipCode)
                .Include(r => r.Customer).ThenInclude(c => c.Locations)
                .Where(r => r.Dates.Where(d => (mode == "both" || d.Type == "Delivery")).Any(d => (d.StartDate.Date >= startDate.Date && d.StartDate.Date <= endDate.Date) || (d.EndDate.Date <= endDate.Date && d.EndDate.Date >= startDate.Date) || (d.StartDate.Date <= startDate.Date && d.EndDate.Date >= endDate.Date))).ToListAsync();

            foreach (var r in rentals)
            {
                // As with work orders, a rental with no shipments gets one placeholder so it still
                // gets a pin detail.
                if (r.Shipments.Count == 0)
                {
                    r.Shipments = new()
                    {
                        new()
                        {
                            Id = random.Next().ToString(),
                            Rental = r,
                            RentalId = r.Id
                        }
                    };
                }

                // Customer is read only when ShippingCustomer or its Locations list is null, and
                // must then be non-null or this line throws.
                var l = r.ShippingCustomer?.Locations == null ? r.Customer.Locations.FirstOrDefault() : r.ShippingCustomer.Locations.FirstOrDefault();
                // PinDetails has one entry per shipment, placeholder included, and each call gets
                // its own copy of the rentals rule list.
                addresses.Add(new AddressGrouping()
                {
                    Longitude = l?.Coordinates?.Y ?? 0,
                    Latitude = l?.Coordinates?.X ?? 0,
                    Address = r.ShippingCustomer?.ZipCode == null ? (r.Customer?.StreetAddress, r.Customer?.ZipCode) : (r.ShippingCustomer.StreetAddress, r.ShippingCustomer.ZipCode),

                    TransactionShipments = new(r.Shipments),
                    PinDetails = r.Shipments.Select(s => Extensions.GetRentalPinDetails(r, s.Shipment, configs["rentals"].ToList())).ToList()
                });
            }
        }
    }
}
