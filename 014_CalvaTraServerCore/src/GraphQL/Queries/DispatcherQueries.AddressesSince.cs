/*
 * Collects map pins for invoices, work orders and rentals that have a date overlapping a chosen
 * range, and adds one AddressGrouping per matching record to a bag the caller supplies.
 * GetAddressesSinceAsync builds three similar loaders, one per transaction kind, and runs them at
 * the same time. Each loader opens its own context from the factory, loads the records with their
 * shipments, ship-to name, customer, zip codes and locations, and turns each record into pin
 * details plus an address and coordinates. The method returns nothing; callers read the filled bag
 * after awaiting it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using CalvaTra.DataModels.Costs;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Contacts;
using HotChocolate;
using HotChocolate.Types;
using CalvaTra.Server.Core.GraphQL.Classes.Filters.Services;
using CalvaTra.Server.Core.GraphQL.Classes.Filters.Transactions;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Media;
using CalvaTra.DataModels.Payments;
using Cost = CalvaTra.DataModels.Dispatching.Cost;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Revenues;
using CalvaTra.Server.Core.GraphQL.Classes.Sorting.Appointments;
using CalvaTra.Server.Core.GraphQL.Classes.Sorting.Media;
using CalvaTra.Server.Core.GraphQL.Queries.Media.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Media.Services;
using CalvaTra.Server.Core.GraphQL.Queries.Rentals.Models;
using CalvaTra.DataModels.Invoices.InvoiceItems;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Utilities;
using CalvaTra.Server.Core.GraphQL.Queries.Rentals.Services.Financial;
using CalvaTra.DataModels.WorkOrders.WorkOrderItems;
using CanceledTransactionShipment = CalvaTra.DataModels.WorkOrders.WorkOrderItems.CanceledTransactionShipment;
using Payment = CalvaTra.DataModels.Payments.Payment;
using Product = CalvaTra.DataModels.Products.Product;
using State = CalvaTra.DataModels.Contacts.State;
using Switch = CalvaTra.DataModels.Payments.Switch;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    [ExtendObjectType(typeof(Queries))]
    public partial class DispatcherQueries
    {
        /// <summary>
        /// The bag must be safe for concurrent adds because all three loaders add to it at once,
        /// and the order of its items is not defined. When mode is "both", every date type counts;
        /// otherwise only dates whose Type equals type are checked.
        /// </summary>
        public async Task GetAddressesSinceAsync(IDbContextFactory<ApplicationDbContext> factory, string mode, DateType type,
            DateTime startDate, DateTime endDate, Random random, ConcurrentBag<AddressGrouping> addresses)
        {
            // Each loader calls factory.CreateDbContext() itself, because one EF Core context
            // cannot run several queries at the same time.
            Func<Task> loadInvoices = async () =>
            {
                // The date test has three parts, since && binds before ||: the start falls in the
                // range, the end falls in the range, or the record spans the whole range. Only
                // calendar days are compared. For a range of Mar 5 to Mar 10, a record from Mar 1
                // to Mar 20 matches by the third part, and one from Mar 1 to Mar 4 matches none.
                var invoices = await factory.CreateDbContext().Invoice.AsNoTracking()
                    .Include(i => i.Dates)
                    .Include(i => i.Shipments).ThenInclude(s => s.Shipment)
                    .Include(i => i.ShipToName).ThenInclude(n => n.ZipCode)
                    .Include(i => i.ShipToName).ThenInclude(n => n.Locations)
                    .Include(i => i.Customer).ThenInclude(c => c.ZipCode)
                    .Include(i => i.Customer).ThenInclude(c => c.Locations)
                    .Where(i => i.Dates.Where(d => mode == "both" || d.Type == type)
                        .Any(r => 
                            r.StartDate.Date >= startDate.Date 
                            && r.StartDate.Date <= endDate.Date 
                            || r.EndDate.Date <= endDate.Date 
                            && r.EndDate.Date >= startDate.Date 
                            || r.StartDate.Date <= startDate.Date 
                            && r.EndDate.Date >= endDate.Date))
                    .ToListAsync();

                foreach (Invoice i in invoices)
                {
                    // A record with no shipments still gets one pin: it receives a single shipment
                    // with no linked Shipment. The records are loaded with AsNoTracking, so this
                    // only changes the object in memory.
                    if (i.Shipments.Count == 0)
                    {
                        i.Shipments = new List<InvoiceShipment>
                        {
                            new()
                            {
                                // The shipment Id is the random number as a string, so it later
                                // becomes the pin Id, for example "Invoice::42" when Next returns
                                // 42.
                                Id = random.Next().ToString(),
                                Invoice = i,
                                InvoiceId = i.Id
                            }
                        };
                    }

                    // Each shipment gives one pin. The Id uses the linked Shipment's id when there
                    // is one, or else the shipment row's own Id, with the kind as a prefix. City,
                    // state and zip come from the ship-to name when it is present, or else from
                    // the customer.
                    var pinDetails = i.Shipments.Select(s => new PinDetailsDTO()
                    {
                        Id = s.Shipment != null ? "Invoice::" + s.Shipment.id : "Invoice::" + s.Id,
                        BillToName = i.Customer.BillToName,
                        DateOrdered = i.InvoiceDate.ToString(InvoiceModetype.Word),
                        InvoiceNumber = i.InvoiceNumber,
                        locationDescription = $"{i.ShipToName?.BillToName ?? i.Customer.BillToName} #{i.Customer.CustomerNumber}",
                        Product = s.Shipment?.Product?.Description ?? "N/A",
                        Quantity = s.Quantity,
                        ShipCity = i.ShipToName?.City ?? i.Customer.City,
                        ShipName = i.ShipToName?.BillToName,
                        ShipState = i.ShipToName?.ZipCode == null ? i.Customer.ZipCode.State : i.ShipToName.ZipCode.State,
                        ShipStatus = s.Status,
                        TransactionType = "invoice",
                        ShipZipcode = i.ShipToName?.ZipCode == null ? i.Customer.ZipCode.Id : i.ShipToName.ZipCode.Id
                    }).ToList();

                    // If there is no ship-to name or its Locations is null, the customer's first
                    // location is used. An empty list gives null, and the coordinates then fall
                    // back to 0.
                    Location? location = i.ShipToName?.Locations == null ? i.Customer.Locations.FirstOrDefault() 
                        : i.ShipToName.Locations.FirstOrDefault();

                    // Longitude is read from the point's Y and Latitude from its X. The address
                    // pair uses the ship-to street and zip only when the ship-to has a ZipCode;
                    // otherwise it uses the customer's. The shipments are copied into a new list
                    // typed by the shared interface.
                    addresses.Add(new AddressGrouping
                    {
                        Longitude = location?.Coordinates?.Y ?? 0,
                        Latitude = location?.Coordinates?.X ?? 0,
                        Address = i.ShipToName?.ZipCode == null
                            ? (i.Customer?.StreetAddress, i.Customer?.ZipCode)
                            : (i.ShipToName.StreetAddress, i.ShipToName.ZipCode),
                        TransactionShipments = new List<ITransactionShipment>(i.Shipments),
                        PinDetails = pinDetails
                    });
                }
            };

            // Works the same way as the invoice loader, but for work orders, with its own context
            // and the "WorkOrder::" prefix.
            Func<Task> loadWorkOrders = async () =>
            {

                // Same three-part overlap test on work order dates, filtered by mode and type in
                // the same way.
                var workOrders = await factory.CreateDbContext().WorkOrder.AsNoTracking()
                    .Include(w => w.Dates)
                    .Include(w => w.Shipments).ThenInclude(s => s.Shipment)
                    .Include(w => w.ShipToName).ThenInclude(n => n.ZipCode)
                    .Include(w => w.ShipToName).ThenInclude(n => n.Locations)
                    .Include(w => w.Customer).ThenInclude(c => c.ZipCode)
                    .Include(w => w.Customer).ThenInclude(c => c.Locations)
                    .Where(w => w.Dates.Where(d => mode == "both" || d.Type == type)
                        .Any(r =>
                            r.StartDate.Date >= startDate.Date
                            && r.StartDate.Date <= endDate.Date
                            || r.EndDate.Date <= endDate.Date
                            && r.EndDate.Date >= startDate.Date
                            || r.StartDate.Date <= startDate.Date
                            && r.EndDate.Date >= endDate.Date))
                    .ToListAsync();

                foreach (WorkOrder w in workOrders)
                {
                    // A work order without shipments gets one shipment with no linked Shipment, so
                    // it still appears on the map.
                    if (w.Shipments.Count == 0)
                    {
                        w.Shipments = new List<WorkOrderShipment>
                        {
                            new()
                            {
                                Id = random.Next().ToString(),
                                WorkOrder = w,
                                WorkOrderId = w.Id
                            }
                        };
                    }

                    // TransactionType is "workOrder", and the work order number fills the
                    // InvoiceNumber field of the pin.
                    var pinDetails = w.Shipments.Select(s => new PinDetailsDTO()
                    {
                        Id = s.Shipment != null ? "WorkOrder::" + s.Shipment.id : "WorkOrder::" + s.Id,
                        BillToName = w.Customer.BillToName,
                        DateOrdered = w.WorkOrderDate.ToString(WorkOrderModeType.Word),
                        InvoiceNumber = w.WorkOrderNumber,
                        locationDescription = $"{w.ShipToName?.BillToName ?? w.Customer.BillToName} #{w.Customer.CustomerNumber}",
                        Product = s.Shipment?.Product?.Description ?? "N/A",
                        Quantity = s.Quantity,
                        ShipCity = w.ShipToName?.City ?? w.Customer.City,
                        ShipName = w.ShipToName?.BillToName,
                        ShipState = w.ShipToName?.ZipCode == null ? w.Customer.ZipCode.State : w.ShipToName.ZipCode.State,
                        ShipStatus = s.Status,
                        TransactionType = "workOrder",
                        ShipZipcode = w.ShipToName?.ZipCode == null ? w.Customer.ZipCode.Id : w.ShipToName.ZipCode.Id
                    }).ToList();

                    // Coordinates come from the first ship-to location, or from the customer's
                    // first one when the ship-to or its Locations is null.
                    Location? location = w.ShipToName?.Locations == null ? w.Customer.Locations.FirstOrDefault()
                        : w.ShipToName.Locations.FirstOrDefault();

                    // One grouping per work order, built the same way as for invoices: Y gives
                    // Longitude and X gives Latitude.
                    addresses.Add(new AddressGrouping
                    {
                        Longitude = location?.Coordinates?.Y ?? 0,
                        Latitude = location?.Coordinates?.X ?? 0,
                        Address = w.ShipToName?.ZipCode == null
                            ? (w.Customer?.StreetAddress, w.Customer?.ZipCode)
                            : (w.ShipToName.StreetAddress, w.ShipToName.ZipCode),
                        TransactionShipments = new List<ITransactionShipment>(w.Shipments),
                        PinDetails = pinDetails
                    });
                }
            };

            // Rental loader; it matches the other two apart from its entity set, its date format
            // and the "Rental::" prefix.
            Func<Task> loadRentals = async () =>
            {
                // The inner Any parameter reuses the name r and hides the rental within its
                // lambda, so r there is the date row. The overlap test is the same as in the other
                // loaders.
                var rentals = await factory.CreateDbContext().Rentals.AsNoTracking()
                    .Include(r => r.Dates)
                    .Include(r => r.Shipments).ThenInclude(s => s.Shipment)
                    .Include(r => r.ShipToName).ThenInclude(n => n.ZipCode)
                    .Include(r => r.ShipToName).ThenInclude(n => n.Locations)
                    .Include(r => r.Customer).ThenInclude(c => c.ZipCode)
                    .Include(r => r.Customer).ThenInclude(c => c.Locations)
                    .Where(r => r.Dates.Where(d => mode == "both" || d.Type == type)
                        .Any(r =>
                            r.StartDate.Date >= startDate.Date
                            && r.StartDate.Date <= endDate.Date
                            || r.EndDate.Date <= endDate.Date
                            && r.EndDate.Date >= startDate.Date
                            || r.StartDate.Date <= startDate.Date
                            && r.EndDate.Date >= endDate.Date))
                    .ToListAsync();

                foreach (Rental r in rentals)
                {
                    // Rentals without shipments get one shipment with a random Id, so they still
                    // produce a pin.
                    if (r.Shipments.Count == 0)
                    {
                        r.Shipments = new List<RentalShipment>
                        {
                            new()
                            {
                                Id = random.Next().ToString(),
                                Rental = r,
                                RentalId = r.Id
                            }
                        };
                    }

                    // TransactionType is "rental", and RentalNumber fills InvoiceNumber. The
                    // Product field falls back to "N/A" when no product description is reachable.
                    var pinDetails = r.Shipments.Select(s => new PinDetailsDTO()
                    {
                        Id = s.Shipment != null ? "Rental::" + s.Shipment.id : "Rental::" + s.Id,
                        BillToName = r.Customer.BillToName,
                        DateOrdered = r.RentalDate.ToString(RentalViewType.Word),
                        InvoiceNumber = r.RentalNumber,
                        locationDescription = $"{r.ShipToName?.BillToName ?? r.Customer.BillToName} #{r.Customer.CustomerNumber}",
                        Product = s.Shipment?.Product?.Description ?? "N/A",
                        Quantity = s.Quantity,
                        ShipCity = r.ShipToName?.City ?? r.Customer.City,
                        ShipName = r.ShipToName?.BillToName,
                        ShipState = r.ShipToName?.ZipCode == null ? r.Customer.ZipCode.State : r.ShipToName.ZipCode.State,
                        ShipStatus = s.Status,
                        TransactionType = "rental",
                        ShipZipcode = r.ShipToName?.ZipCode == null ? r.Customer.ZipCode.Id : r.ShipToName.ZipCode.Id
                    }).ToList();

                    // The same choice of location as in the other loaders, so a missing location
                    // leaves both coordinates at 0.
                    Location? location = r.ShipToName?.Locations == null ? r.Customer.Locations.FirstOrDefault()
                        : r.ShipToName.Locations.FirstOrDefault();

                    // Adds the rental's grouping to the shared bag. The other two loaders may be
                    // adding at the same moment.
                    addresses.Add(new AddressGrouping
                    {
                        Longitude = location?.Coordinates?.Y ?? 0,
                        Latitude = location?.Coordinates?.X ?? 0,
                        Address = r.ShipToName?.ZipCode == null
                            ? (r.Customer?.StreetAddress, r.Customer?.ZipCode)
                            : (r.ShipToName.StreetAddress, r.ShipToName.ZipCode),
                        TransactionShipments = new List<ITransactionShipment>(r.Shipments),
                        PinDetails = pinDetails
                    });
                }
            };

            // All three loaders start before any is awaited, so their queries overlap. The method
            // finishes only when all three are done, and an exception from any of them comes out
            // of this await.
            await Task.WhenAll(loadInvoices(), loadWorkOrders(), loadRentals());
        }
    }
}
