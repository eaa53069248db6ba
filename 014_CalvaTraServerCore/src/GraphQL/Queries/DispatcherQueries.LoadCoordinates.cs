/*
 * Builds the ordered list of stops for one dispatch load as a GraphQL query. It reads the company
 * setup record for the warehouse position and address. It then loads the load with its shipments
 * and each shipment's work orders, invoices and rentals, down to the locations of their parties.
 * Each order becomes a dated coordinate. These stops are placed between a warehouse stop at the
 * start of the earliest shipment day and one at the end of the latest, and the whole list is
 * sorted by date.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using HotChocolate;
using HotChocolate.Types;
using SOLMERENModel = CalvaTra.DataModels.Dispatching;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    using Microsoft.AspNetCore.Authorization;
    using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;
    using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;

    public partial class DispatcherQueries
    {
        /// <summary>
        /// Callers must meet the Sales.Dispatcher.View policy, and the database context comes from
        /// the service provider through the Service attribute.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<Coordinates>> DispatchingCoordinatesForLoadAsync(string loadId, [Service] CompanyDbContext context)
        {
            // FirstAsync throws when no setup record with this Id exists. The zip code is included
            // because the warehouse address below reads its city, state and Id.
            var companyRecord = await context.SystemSetup.Include(s => s.ZipCode).FirstAsync(s => s.Id == "#");
            // Each order kind is loaded along three paths: its customer's locations, its ship-to
            // party's locations and its own shipment links. This lets the projections below read
            // these navigations from the loaded graph. Every chain restarts at Shipments because
            // each Include starts from the load.
            SOLMERENModel.Load load = await context.Loads
                .Include(l => l.Shipments).ThenInclude(s => s.Invoices)
                .ThenInclude(w => w.Invoice).ThenInclude(w => w.Customer).ThenInclude(c => c.Locations)
                .Include(l => l.Shipments).ThenInclude(s => s.Invoices)
                .ThenInclude(w => w.Invoice).ThenInclude(w => w.ShipToName).ThenInclude(c => c.Locations)
                .Include(l => l.Shipments).ThenInclude(s => s.Invoices)
                .ThenInclude(w => w.Invoice).ThenInclude(w => w.Shipments).ThenInclude(c => c.Shipment)

                .Include(l => l.Shipments).ThenInclude(s => s.WorkOrders)
                .ThenInclude(w => w.WorkOrder).ThenInclude(w => w.Customer).ThenInclude(c => c.Locations)
                .Include(l => l.Shipments).ThenInclude(s => s.WorkOrders)
                .ThenInclude(w => w.WorkOrder).ThenInclude(w => w.ShipToName).ThenInclude(c => c.Locations)
                .Include(l => l.Shipments).ThenInclude(s => s.WorkOrders)
                .ThenInclude(w => w.WorkOrder).ThenInclude(w => w.Shipments).ThenInclude(c => c.Shipment)

                .Include(l => l.Shipments).ThenInclude(s => s.Rentals)
                .ThenInclude(r => r.Rental).ThenInclude(r => r.Customer).ThenInclude(c => c.Locations)
                .Include(l => l.Shipments).ThenInclude(s => s.Rentals)
                .ThenInclude(r => r.Rental).ThenInclude(r => r.ShippingCustomer).ThenInclude(c => c.Locations)
                .Include(l => l.Shipments).ThenInclude(s => s.Rentals)
                .ThenInclude(w => w.Rental).ThenInclude(w => w.Shipments).ThenInclude(c => c.Shipment)
                .FirstOrDefaultAsync(l => l.Id == loadId);
            // Holds only the order stops; the warehouse stops are added around them later.
            List<Coordinates> locations = new List<Coordinates>();

            // Each stop uses the first location of the ship-to name when one is set, otherwise the
            // first location of the customer. Its date comes from the shipment on this load that
            // carries the order.
            var workOrderCoordinates = load.Shipments.SelectMany(s => s.WorkOrders.Select(w => w.WorkOrder.ShipToName != null ? (w.WorkOrder.ShipToName.Locations.FirstOrDefault()?.Coordinates, s.Date, w.WorkOrder.ShipToName.Locations.FirstOrDefault()?.CompleteAddress) : (w.WorkOrder.Customer.Locations.FirstOrDefault()?.Coordinates, s.Date, w.WorkOrder.Customer.Locations.FirstOrDefault()?.CompleteAddress))).ToList();
            // Invoices follow the same ship-to-or-customer rule as work orders.
            var invoiceCoordinates = load.Shipments.SelectMany(s => s.Invoices.Select(w => w.Invoice.ShipToName != null ? (w.Invoice.ShipToName.Locations.FirstOrDefault()?.Coordinates, s.Date, w.Invoice.ShipToName.Locations.FirstOrDefault()?.CompleteAddress) : (w.Invoice.Customer.Locations.FirstOrDefault()?.Coordinates, s.Date, w.Invoice.Customer.Locations.FirstOrDefault()?.CompleteAddress))).ToList();
            // Rentals use ShippingCustomer in place of a ship-to name and fall back to the
            // customer when it is null.
            var rentalCoordinates = load.Shipments.SelectMany(s => s.Rentals.Select(w => w.Rental.ShippingCustomer != null ? (w.Rental.ShippingCustomer.Locations.FirstOrDefault()?.Coordinates, s.Date, w.Rental.ShippingCustomer.Locations.FirstOrDefault()?.CompleteAddress) : (w.Rental.Customer.Locations.FirstOrDefault()?.Coordinates, s.Date, w.Rental.Customer.Locations.FirstOrDefault()?.CompleteAddress))).ToList();

            // Field202 and Field203 hold the warehouse latitude and longitude; an unset one reads
            // as 0. Parsing follows the current culture.
            double warehouseLat = double.Parse(companyRecord.Field202?.ToString() ?? "0"), warehouseLong = double.Parse(companyRecord.Field203?.ToString() ?? "0");
            // Item1 is a point, so Y is read as latitude and X as longitude. A party with no
            // location gives a null point and that stop is skipped.
            locations.AddRange(workOrderCoordinates.Where(c => c.Item1 != null).Select(c => new Coordinates { Lat = c.Item1.Y, Long = c.Item1.X, Date = c.Item2, Address = c.Item3 }));
            // Stops are appended as work orders, then invoices, then rentals. Because OrderBy
            // below is stable, stops with equal dates keep this order.
            locations.AddRange(invoiceCoordinates.Where(c => c.Item1 != null).Select(c => new Coordinates { Lat = c.Item1.Y, Long = c.Item1.X, Date = c.Item2, Address = c.Item3 }));
            locations.AddRange(rentalCoordinates.Where(c => c.Item1 != null).Select(c => new Coordinates { Lat = c.Item1.Y, Long = c.Item1.X, Date = c.Item2, Address = c.Item3 }));

            // ZipCode was loaded by the Include on the setup query, and its Id serves as the
            // postal code in the address.
            var companyZip = companyRecord.ZipCode;
            // A null street or zip part renders as empty text, and the spaces and comma stay in
            // place.
            string warehouseAddress = $"{companyRecord?.StreetAddress} {companyZip?.City}, {companyZip?.State} {companyZip?.Id}";
            // The opening warehouse stop takes midnight of the earliest shipment date. A load with
            // no stops gets only the two warehouse stops, dated today.
            var shipmentDays = locations.Select(c => c.Date.Date).DefaultIfEmpty(DateTime.Today);
            var allLocations = new List<Coordinates>() { new Coordinates(warehouseLat, warehouseLong, shipmentDays.Min(), warehouseAddress) };
            allLocations.AddRange(locations);
            // The closing stop is at 23:59 of the latest shipment day. For example, shipments on
            // the 3rd and the 5th give an opening stop at the 3rd 00:00 and a closing stop at the
            // 5th 23:59.
            allLocations.Add(new Coordinates(warehouseLat, warehouseLong, shipmentDays.Max().AddHours(23).AddMinutes(59), warehouseAddress));

            // Sorting by date puts the order stops between the two warehouse stops. A stop dated
            // exactly midnight of the first day stays after the opening stop because that stop was
            // added first and the sort is stable.
            allLocations = allLocations.OrderBy(c => c.Date).ToList();

            return allLocations;
        }
    }
}
