/*
 * Exposes dispatching operations as GraphQL mutation fields on the company database: creating and
 * editing drivers and trucks, creating and deleting loads, linking rentals, invoices and work
 * orders to loads through shipments, and keeping the ordered lists of pin icons, colours and
 * configurations. Each field creates its own EF Core context from the injected factory, loads the
 * rows it needs, changes them and saves, so no state is shared between calls beyond the database.
 * Assignment fields find or create a per-item link row that owns a Shipment with its first log
 * entry and a delivery address, and the removal fields undo that link. Pin rows carry a Priority:
 * new rows are appended after the highest one, and the reorder fields shift rows and then renumber
 * all of them 1..n. Results are returned as the changed entity, a Result, or a query filtered to
 * the changed row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using HotChocolate.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using System.Security.Claims;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{

    /// <summary>
    /// Hot Chocolate merges these methods into the Mutations root type, so each public method
    /// becomes a mutation field beside the fields of other extensions, named by the server's naming
    /// convention.
    /// </summary>
    [ExtendObjectType(typeof(Mutations))]
    public class DispatcherMutations
    {


        #region "Driver Management"

        /// <summary>
        /// Inserts an empty driver and returns it, so the client can create the record first and
        /// fill in the name later through the update field.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<Driver> DispatchingDriverAdd([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            // The new GUID string is both the primary key and the value used to find the row again
            // after saving.
            var name = Guid.NewGuid().ToString();

            // Added and Updated both take the local server time, and Name and Notes start as empty
            // strings rather than null.
            await context.Drivers.AddAsync(new Driver() { Id = name, Added = DateTime.Now, Updated = DateTime.Now, Name = "", Notes = "" });
            await context.SaveChangesAsync();

            // Because this context already tracks the added driver, EF Core's identity resolution
            // hands back that same instance for the matching row.
            var newItem = await context.Drivers.FirstOrDefaultAsync(v => v.Id == name);
            return newItem;


        }



        /// <summary>
        /// Deletes the driver found by id and reports success with Result.Ok once the save
        /// completes.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingDriverDelete(string id, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var item = await context.Drivers.FirstOrDefaultAsync(v => v.Id == id);
            context.Drivers.Remove(item);
            await context.SaveChangesAsync();
            return Result.Ok();
        }



        /// <summary>
        /// Only Name and the Updated stamp change, and the tracked instance is returned with the
        /// values just saved.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Driver> DispatchingDriverUpdate(string id, string name, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var existing = await context.Drivers.FirstOrDefaultAsync(v => v.Id == id);

            existing.Name = name;
            existing.Updated = DateTime.Now;

            await context.SaveChangesAsync();
            return existing;
        }

        #endregion


        #region "Load Management"



        /// <summary>
        /// Sets or clears the driver on a load and records the change as a DriverAssigned log
        /// entry, which is written even when the driver is cleared.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Load>> DispatchingLoadAssignDriver(string driverId, string loadId, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            // Logs are included so the new entry can be added to the loaded collection; EF Core
            // finds it there during SaveChanges and inserts it along with the driver change.
            var load = await context.Loads.Include(l => l.Logs).FirstOrDefaultAsync(l => l.Id == loadId);


            // An empty string clears the driver, for example "" stores null while "d1" stores
            // "d1"; any other value is stored as given.
            load.DriverId = driverId == "" ? null : driverId;
            load.Logs.Add(new LoadLog() { Added = DateTime.Now, Updated = DateTime.Now, Date = DateTime.Now, Id = Guid.NewGuid().ToString(), LoadId = load.Id, Status = "DriverAssigned" });

            await context.SaveChangesAsync();
            // A query filtered to the load is returned rather than the entity, so it runs against
            // this context when the server resolves the result.
            return context.Loads.Where(l => l.Id == loadId);

        }



        /// <summary>
        /// Moves one shipment to a new date without touching its load or logs.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Shipment> DispatchingShipmentDateUpdate(string shipmentId, DateTime date, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var shipment = await context.Shipments.FirstOrDefaultAsync(s => s.Id == shipmentId);
            shipment.Date = date;
            await context.SaveChangesAsync();
            return shipment;

        }


        /// <summary>
        /// A status change is stored only as a new LoadLog row; the Load row itself is not
        /// modified, and a null or empty status adds nothing and just returns the load.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Load> DispatchingLoadStatusUpdate(string loadId, string status, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            if (!String.IsNullOrEmpty(status))
            {
                await context.AddAsync(new LoadLog() { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Date = DateTime.Now, LoadId = loadId, Status = status });
                // The log is saved before the load is read, so the included Logs already contain
                // the new entry.
                await context.SaveChangesAsync();
            }



            var load = await context.Loads.Include(l => l.Logs).Where(l => l.Id == loadId).FirstOrDefaultAsync();

            return load;

        }



        /// <summary>
        /// The caller supplies the load id, and the number is one past the current highest.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<Result> DispatchingLoadAdd(string id, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var latest = await context.Loads.OrderByDescending(l => l.Number).FirstOrDefaultAsync();
            // With no loads, latest is null, latest?.Number + 1 is null and ?? gives 1; if the
            // highest number is 41, the new load gets 42.
            await context.Loads.AddAsync(new Load() { Id = id, Number = latest?.Number + 1 ?? 1, Updated = DateTime.Now, Added = DateTime.Now });

            await context.SaveChangesAsync();
            return new Result(true);

        }


        /// <summary>
        /// Removes the load together with every log carrying its id, all in a single SaveChanges.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingLoadDelete(string loadId, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            // Logs are loaded and marked for removal first, so no LoadLog row keeps this LoadId
            // once the load is gone.
            var loadLogs = await context.LoadLogs.Where(l => l.LoadId == loadId).ToListAsync();
            context.RemoveRange(loadLogs);
            var load = await context.Loads.FirstOrDefaultAsync(l => l.Id == loadId);

            context.Remove(load);
            await context.SaveChangesAsync();
            return new Result(true);

        }



        /// <summary>
        /// Links a rental, or one of its detail items, to a load, or unlinks it when loadId is
        /// empty.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingAssignRentalToLoad(string rentalId, string loadId, string itemId, DateTime? shipmentDate, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // "" is turned into null so that, in the queries below, EF Core matches link rows
            // whose RentalDetailId is null, meaning links for the rental as a whole.
            if (itemId == "") itemId = null;

            var context = factory.CreateDbContext();
            // Without a rental id nothing is changed and NotOk is returned; the invoice and work
            // order fields have no such check.
            if (String.IsNullOrEmpty(rentalId)) return Result.NotOk();

            if (String.IsNullOrEmpty(loadId))
            {
                // With an empty loadId only the matching RentalShipment link row is removed, if
                // one exists.
                var rentalShipment = await context.RentalShipments.Where(s => s.RentalDetailId == itemId).FirstOrDefaultAsync(s => s.RentalId == rentalId);
                if (rentalShipment != null)
                    context.Remove(rentalShipment);
            }
            else
            {
                // The rental, its shipping customer and its dates are read only to supply defaults
                // when a new shipment has to be created.
                var rental = await context.Rentals.Include(r => r.ShippingCustomer).Include(r => r.Dates).FirstOrDefaultAsync(r => r.Id == rentalId);
                var rentalShipment = await context.RentalShipments.Include(s => s.Shipment).Where(s => s.RentalId == rentalId).Where(m => m.RentalDetailId == itemId).FirstOrDefaultAsync();

                // An existing link with a loaded shipment is simply moved to the new load, and its
                // date and logs stay as they were.
                if (rentalShipment != null && rentalShipment.Shipment != null)
                {
                    rentalShipment.Shipment.LoadId = loadId;
                } else
                {
                    // Ids are created up front so the foreign-key fields and the nested objects
                    // share the same values and everything is inserted by the one save.
                    var addressId = Guid.NewGuid().ToString();
                    var shipmentId = Guid.NewGuid().ToString();
                    // The shipment date is shipmentDate when given, otherwise the StartDate of the
                    // first entry in the rental's Dates, otherwise now; the delivery address
                    // copies the shipping customer's street and zip code, or null when there is no
                    // shipping customer.
                    context.Add(new RentalShipment()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        Updated = DateTime.Now,
                        RentalId = rentalId,
                        ShipmentId = shipmentId,
                        Shipment = new Shipment
                        {
                            Id = shipmentId,
                            Added = DateTime.Now,
                            Updated = DateTime.Now,
                            Date = shipmentDate ?? rental.Dates.FirstOrDefault()?.StartDate ?? DateTime.Now,
                            LoadId = loadId,
                            Logs = new List<ShipmentLog> { new ShipmentLog { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Date = DateTime.Now, Status = "Assignment", ShipmentId = shipmentId } },
                            DeliveryAddressId = addressId,
                            DeliveryAddress = new Address { Id = addressId, Added = DateTime.Now, Updated = DateTime.Now, Line1 = rental.ShippingCustomer?.StreetAddress, ZipCodeId = rental.ShippingCustomer?.ZipCodeId }
                        },
                        RentalDetailId = itemId
                    });
                }
                rental = null;
            }

            // One save commits whichever branch ran: a removal, a moved shipment or a new link
            // graph.
            await context.SaveChangesAsync();
            return Result.Ok();

        }

        /// <summary>
        /// Same flow as the rental assignment, keyed by a numeric invoice id and matched on ItemId,
        /// with the delivery address taken from the ship-to record or the customer.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingAssignInvoiceToLoad(long invoiceId, string loadId, string itemId, DateTime? shipmentDate, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // An empty itemId becomes null so it matches links for the whole invoice rather than a
            // specific item.
            if (itemId == "") itemId = null;

            var context = factory.CreateDbContext();
            if (String.IsNullOrEmpty(loadId))
            {
                // With an empty loadId only the link row is removed, if it exists.
                var invoiceShipment = await context.InvoiceShipments.Where(s => s.ItemId == itemId).FirstOrDefaultAsync(s => s.InvoiceId == invoiceId);
                if (invoiceShipment != null)
                    context.Remove(invoiceShipment);
            }
            else
            {

                // ShipToName and Customer are loaded with their ZipCode because the address rule
                // below checks whether the ship-to zip code is present.
                var invoice = await context.Invoice.Include(r => r.ShipToName).ThenInclude(c => c.ZipCode).Include(r => r.Customer).ThenInclude(c => c.ZipCode).Include(r => r.Dates).FirstOrDefaultAsync(r => r.Id == invoiceId);
                var invoiceShipment = await context.InvoiceShipments.Include(s => s.Shipment).Where(s => s.InvoiceId == invoiceId).Where(m => m.ItemId == itemId).FirstOrDefaultAsync();
                // An existing link with a loaded shipment is moved to the new load, and its date
                // is left unchanged.
                if (invoiceShipment != null && invoiceShipment.Shipment != null)
                {
                    invoiceShipment.Shipment.LoadId = loadId;
                } else
                {
                    // Fresh ids tie the new link, shipment, first log and address together for a
                    // single insert.
                    var addressId = Guid.NewGuid().ToString();
                    var shipmentId = Guid.NewGuid().ToString();
                    // The address comes from ShipToName only when it and its ZipCode are both
                    // present; for example, a ship-to with no zip code falls back to the
                    // customer's street and zip code, and a missing customer gives nulls.
                    context.Add(new InvoiceShipment()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        Updated = DateTime.Now,
                        InvoiceId = invoiceId,
                        ShipmentId = shipmentId,
                        Shipment = new Shipment
                        {
                            Id = shipmentId,
                            Added = DateTime.Now,
                            Updated = DateTime.Now,
                            Date = shipmentDate ?? invoice.Dates.FirstOrDefault()?.StartDate ?? DateTime.Now,
                            LoadId = loadId,
                            Logs = new List<ShipmentLog> { new ShipmentLog { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Date = DateTime.Now, Status = "Assignment", ShipmentId = shipmentId } },
                            DeliveryAddressId = addressId,
                            DeliveryAddress = new Address { Id = addressId, Added = DateTime.Now, Updated = DateTime.Now, Line1 = invoice.ShipToName != null && invoice.ShipToName.ZipCode != null ? invoice.ShipToName.StreetAddress : invoice.Customer?.StreetAddress, ZipCodeId = invoice.ShipToName != null && invoice.ShipToName.ZipCode != null ? invoice.ShipToName.ZipCodeId : invoice.Customer?.ZipCodeId }
                        },
                        ItemId = itemId
                    });
                }
                invoice = null;
            }


            // Saves whichever change was made and returns Ok; a missing link in the unlink case
            // still returns Ok.
            await context.SaveChangesAsync();
            return Result.Ok();

        }



        /// <summary>
        /// Work order version of the assignment: it keeps the same ItemId matching and address
        /// fallback as the invoice field, but dates the first log of a new shipment with the given
        /// shipment date.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingAssignWorkOrderToLoad(long workOrderId, string loadId, string itemId, DateTime? shipmentDate, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            // "" is mapped to null so whole-work-order links, whose ItemId is null, are matched.
            if (itemId == "") itemId = null;

            var context = factory.CreateDbContext();
            if (String.IsNullOrEmpty(loadId))
            {
                // Unlinking removes only the WorkOrderShipment row found for this work order and
                // item.
                var workOrderShipment = await context.WorkOrderShipments.Where(s => s.ItemId == itemId).FirstOrDefaultAsync(s => s.WorkOrderId == workOrderId);
                if (workOrderShipment != null)
                    context.Remove(workOrderShipment);
            }
            else
            {

                // The ship-to and customer zip codes are loaded so the address choice for a new
                // shipment can test them.
                var workOrder = await context.WorkOrder.Include(r => r.ShipToName).ThenInclude(c => c.ZipCode).Include(r => r.Customer).ThenInclude(c => c.ZipCode).Include(r => r.Dates).FirstOrDefaultAsync(r => r.Id == workOrderId);
                var workOrderShipment = await context.WorkOrderShipments.Include(s => s.Shipment).Where(s => s.WorkOrderId == workOrderId).Where(m => m.ItemId == itemId).FirstOrDefaultAsync();
                // Unlike the rental and invoice paths, a given date also moves an existing shipment
                // and adds an Assignment log dated on that date.
                if (workOrderShipment != null && workOrderShipment.Shipment != null)
                {
                    // The shipment is moved to the load even when no date is given, in which case
                    // no log is added.
                    workOrderShipment.Shipment.LoadId = loadId;
                    if (shipmentDate.HasValue)
                    {
                        workOrderShipment.Shipment.Date = shipmentDate.Value;
                        context.Add(new ShipmentLog { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Date = shipmentDate.Value, Status = "Assignment", ShipmentId = workOrderShipment.Shipment.Id });
                    }
                }
                else
                {
                    // Ids are generated before the object graph so the link, shipment, log and
                    // address reference each other consistently.
                    var addressId = Guid.NewGuid().ToString();
                    var shipmentId = Guid.NewGuid().ToString();
                    // The new shipment and its Assignment log both take shipmentDate when given;
                    // otherwise the shipment uses the first work order date or now, while the log
                    // uses now; the address uses the customer whenever the ship-to or its zip code
                    // is missing.
                    context.Add(new WorkOrderShipment()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        Updated = DateTime.Now,
                        WorkOrderId = workOrderId,
                        ShipmentId = shipmentId,
                        Shipment = new Shipment
                        {
                            Id = shipmentId,
                            Added = DateTime.Now,
                            Updated = DateTime.Now,
                            Date = shipmentDate ?? workOrder.Dates.FirstOrDefault()?.StartDate ?? DateTime.Now,
                            LoadId = loadId,
                            Logs = new List<ShipmentLog> { new ShipmentLog { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Date = shipmentDate ?? DateTime.Now, Status = "Assignment", ShipmentId = shipmentId } },
                            DeliveryAddressId = addressId,
                            DeliveryAddress = new Address { Id = addressId, Added = DateTime.Now, Updated = DateTime.Now, Line1 = workOrder.ShipToName == null || workOrder.ShipToName.ZipCode == null ? workOrder.Customer.StreetAddress : workOrder.ShipToName.StreetAddress, ZipCodeId = workOrder.ShipToName == null || workOrder.ShipToName.ZipCode == null ? workOrder.Customer.ZipCodeId : workOrder.ShipToName.ZipCodeId }
                        },
                        ItemId = itemId
                    });
                }
                workOrder = null;
            }


            // A single save commits the removal, the moved shipment with its optional log, or the
            // new link graph.
            await context.SaveChangesAsync();
            return Result.Ok();

        }




        /// <summary>
        /// Detaches a rental from a shipment: when the rental is the shipment's only link, the
        /// whole shipment is removed; otherwise only this rental's link row is removed.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Rental>> DispatchingRemoveRentalFromLoad(string rentalId, string shipmentId, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var shipment = await context.Shipments.Include(s => s.Rentals).FirstOrDefaultAsync(s => s.Id == shipmentId);
            // For example, a shipment linked to rentals A and B keeps existing when A is removed,
            // and only A's link goes; a shipment linked to A alone is deleted.
            if (shipment.Rentals.Count == 1)
            {
                context.Remove(shipment);
            } else
            {
                context.Remove(shipment.Rentals.FirstOrDefault(r=>r.RentalId==rentalId));
            }

            await context.SaveChangesAsync();
            // The rental is returned as a query with its customer, details, logs, surcharges and
            // shipments included, so the client can refresh its view after the change.
            return context.Rentals.Include(r => r.Customer).ThenInclude(c => c.ZipCode).Include(r => r.Customer).ThenInclude(c => c.Locations).Include(r => r.ShippingCustomer).ThenInclude(c => c.ZipCode).Include(r => r.Details).ThenInclude(d => d.Item).Include(r => r.Logs).ThenInclude(l => l.Item).Include(r => r.Surcharges).ThenInclude(c => c.Item).Include(r => r.Shipments).ThenInclude(c => c.Shipment).Where(r => r.Id == rentalId);
        }


        /// <summary>
        /// Invoice version of the removal, choosing between deleting the shipment and deleting one
        /// link by how many invoices share it.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Invoice>> DispatchingRemoveInvoiceFromLoad(long invoiceId, string shipmentId, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var shipment = await context.Shipments.Include(s => s.Invoices).FirstOrDefaultAsync(s => s.Id == shipmentId);
            // Exactly one linked invoice means the shipment is deleted as a whole; with several,
            // only the link whose InvoiceId matches is removed.
            if (shipment.Invoices.Count == 1)
            {
                context.Remove(shipment);
            }
            else
            {
                context.Remove(shipment.Invoices.FirstOrDefault(r => r.InvoiceId == invoiceId));
            }

            await context.SaveChangesAsync();
            // The invoice comes back as a query with its customer, ship-to, details and shipments
            // included.
            return context.Invoice.Include(r => r.Customer).ThenInclude(c => c.ZipCode).Include(r => r.Customer).ThenInclude(c => c.Locations).Include(r => r.ShipToName).ThenInclude(c => c.ZipCode).Include(r => r.Details).ThenInclude(d => d.Item).Include(r => r.Shipments).ThenInclude(c => c.Shipment).Where(r => r.Id == invoiceId);
        }

        /// <summary>
        /// Work order version of the removal, following the same one-link or many-links rule.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<WorkOrder>> DispatchingRemoveWorkOrderFromLoad(long workOrderId, string shipmentId, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var shipment = await context.Shipments.Include(s => s.WorkOrders).FirstOrDefaultAsync(s => s.Id == shipmentId);
            // When this is the shipment's only work order, the shipment is removed; otherwise only
            // the matching WorkOrderShipment link is removed.
            if (shipment.WorkOrders.Count == 1)
            {
                context.Remove(shipment);
            }
            else
            {
                context.Remove(shipment.WorkOrders.FirstOrDefault(r => r.WorkOrderId == workOrderId));
            }

            await context.SaveChangesAsync();
            // The returned query also includes the work order's Dates, which the invoice version
            // does not.
            return context.WorkOrder.Include(r => r.Customer).ThenInclude(c => c.ZipCode).Include(r => r.Customer).ThenInclude(c => c.Locations).Include(r => r.ShipToName).ThenInclude(c => c.ZipCode).Include(r => r.Details).ThenInclude(d => d.Item).Include(r => r.Shipments).ThenInclude(c => c.Shipment).Include(r => r.Dates).Where(r => r.Id == workOrderId);
        }


        #endregion

        #region "Pin Management"



        /// <summary>
        /// Appends a new blank pin icon after the highest existing priority, owned by the caller
        /// unless companyWide is set.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<DispatcherPinIcon> DispatchingPinIconAdd(bool companyWide, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, [HotChocolate.Service] UserManager<User> userManager, ClaimsPrincipal claimsPrincipal)
        {
            var context = factory.CreateDbContext();

            // The highest priority is read across every icon row, whatever its UserId; with none,
            // the new icon gets 1, and with icons at 1 to 3, it gets 4.
            var priority = await context.DispatcherPinIcons.OrderByDescending(i => i.Priority).FirstOrDefaultAsync();

            var item = new DispatcherPinIcon { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Name = "", Notes = "", Priority = priority == null ? 1 : (priority.Priority + 1) };

            // A user's own item carries the user's id; a company-wide one has none.
            if (!companyWide)
            {
                // UserManager resolves the user record from the caller's claims, and its Id
                // becomes the owner.
                item.UserId = (await userManager.GetUserAsync(claimsPrincipal)).Id;
            }

            await context.DispatcherPinIcons.AddAsync(item);
            await context.SaveChangesAsync();

            return item;

        }

        /// <summary>
        /// Deletes the icon if it exists and returns Ok either way; the remaining priorities keep
        /// their gap until a reorder renumbers them.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingPinIconDelete([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string id)
        {
            var context = factory.CreateDbContext();

            var item = await context.DispatcherPinIcons.FirstOrDefaultAsync(i => i.Id == id);

            if (item != null)
            {
                context.Remove(item);
                await context.SaveChangesAsync();
            }

            return Result.Ok();

        }



        /// <summary>
        /// Moves one icon to a zero-based position among all icons by shifting the others and then
        /// renumbering.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingPinIconOrderUpdate([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string id, int order)
        {
            var context = factory.CreateDbContext();

            // The zero-based position becomes a one-based priority, so order 0 targets priority 1.
            order++;

            var items = await context.DispatcherPinIcons.ToListAsync();

            // Shifting is needed only when another row already holds the target priority;
            // otherwise the icon simply takes that value and the renumbering puts it in place.
            if (items.Any(i => i.Priority == order))
            {
                // Moving up: icons A1, B2, C3, D4 with D to position 1 gives order 2, so B and C
                // become 3 and 4, D becomes 2, and the result is A, D, B, C.
                var newPriorities = items.Where(i => i.Id != id).Where(i => i.Priority >= order).ToList();
                // Moving down: A to position 2 gives order 3, which is above A's 1, so C, the row
                // at 3, is left unshifted and order becomes 4; D goes to 5 and A to 4, so the
                // renumbered order is B, C, A, D, with A at position 2.
                if (order > items.First(i => i.Id == id).Priority)
                {
                    newPriorities.Remove(newPriorities.FirstOrDefault(i => i.Priority == order));
                    order++;
                }
                newPriorities.ForEach(i => i.Priority++);
            };

            items.First(i => i.Id == id).Priority = order;

            await context.SaveChangesAsync();

            // After the first save, priorities may have gaps or doubles. They are renumbered 1..n
            // in priority order, so the moved item keeps the place it was given.
            items = await context.DispatcherPinIcons.OrderBy(i => i.Priority).ToListAsync();

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Priority = (i + 1);
            }

            await context.SaveChangesAsync();

            return Result.Ok();

        }


        /// <summary>
        /// Overwrites the icon's name and icon value and stamps Updated; Notes and Priority stay as
        /// they were.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<DispatcherPinIcon> DispatchingPinIconUpdate(string id, string name, string icon, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var iconRecord = await context.DispatcherPinIcons.FirstOrDefaultAsync(i => i.Id == id);

            iconRecord.Id = id;
            iconRecord.Name = name;
            iconRecord.Icon = icon;

            iconRecord.Updated = DateTime.Now;

            await context.SaveChangesAsync();


            return iconRecord;

        }




        /// <summary>
        /// Adds a blank pin colour after the highest priority across all colours, owned by the
        /// caller unless companyWide is set, as the icon field does.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<DispatcherPinColor> DispatchingPinColorAdd(bool companyWide, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, [HotChocolate.Service] UserManager<User> userManager, ClaimsPrincipal claimsPrincipal)
        {
            var context = factory.CreateDbContext();

            var priority = await context.DispatcherPinColors.OrderByDescending(i => i.Priority).FirstOrDefaultAsync();

            var item = new DispatcherPinColor { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Name = "", Notes = "", Priority = priority == null ? 1 : (priority.Priority + 1) };

            if (!companyWide)
            {
                item.UserId = (await userManager.GetUserAsync(claimsPrincipal)).Id;
            }

            await context.AddAsync(item);
            await context.SaveChangesAsync();

            return item;

        }

        /// <summary>
        /// Removes the colour if found and returns Ok even when the id is unknown; priorities are
        /// not renumbered here.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingPinColorDelete([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string id)
        {
            var context = factory.CreateDbContext();

            var item = await context.DispatcherPinColors.FirstOrDefaultAsync(i => i.Id == id);

            if (item != null)
            {
                context.Remove(item);
                await context.SaveChangesAsync();
            }

            return Result.Ok();

        }

        /// <summary>
        /// Same reorder as for icons: the zero-based position becomes a priority, rows at or above
        /// it are shifted, and the moved row skips past the row it replaces when moving down.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingPinColorOrderUpdate([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string id, int order)
        {
            var context = factory.CreateDbContext();

            order++;

            var items = await context.DispatcherPinColors.ToListAsync();

            if (items.Any(i => i.Priority == order))
            {
                var newPriorities = items.Where(i => i.Id != id).Where(i => i.Priority >= order).ToList();
                if (order > items.First(i => i.Id == id).Priority)
                {
                    newPriorities.Remove(newPriorities.FirstOrDefault(i => i.Priority == order));
                    order++;
                }
                newPriorities.ForEach(i => i.Priority++);
            };

            items.First(i => i.Id == id).Priority = order;

            // The first save stores the shifted values; the rows are then read back in priority
            // order and renumbered 1..n, so ties and gaps collapse.
            await context.SaveChangesAsync();

            items = await context.DispatcherPinColors.OrderBy(i => i.Priority).ToListAsync();

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Priority = (i + 1);
            }

            await context.SaveChangesAsync();

            return Result.Ok();

        }


        /// <summary>
        /// Sets the colour's name and colour value and refreshes Updated, returning the tracked
        /// record.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<DispatcherPinColor> DispatchingPinColorUpdate(string id, string name, string color, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var colorRecord = await context.DispatcherPinColors.FirstOrDefaultAsync(i => i.Id == id);

            colorRecord.Id = id;
            colorRecord.Name = name;
            colorRecord.Color = color;

            colorRecord.Updated = DateTime.Now;

            await context.SaveChangesAsync();
            

            return colorRecord;

        }




        /// <summary>
        /// New configurations start at the end of the priority list with opacity 100, a default
        /// expression and type "rentals", and with no colour or icon set.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<DispatcherPinConfiguration> DispatchingPinConfigurationAdd(bool companyWide, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, [HotChocolate.Service] UserManager<User> userManager, ClaimsPrincipal claimsPrincipal)
        {
            var context = factory.CreateDbContext();

            var priority = await context.DispatcherPinConfigurations.OrderByDescending(i => i.Priority).FirstOrDefaultAsync();

            var item = new DispatcherPinConfiguration { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Updated = DateTime.Now, Priority = priority == null ? 1 : (priority.Priority + 1), Opacity = 100m, Expression = "= true", Type="rentals" };

            if (!companyWide)
            {
                // Without companyWide, the configuration belongs to the calling user, resolved
                // from the claims principal.
                item.UserId = (await userManager.GetUserAsync(claimsPrincipal)).Id;
            }

            await context.AddAsync(item);
            await context.SaveChangesAsync();

            return item;

        }

        /// <summary>
        /// Deletes the configuration if present; an unknown id is not an error.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingPinConfigurationDelete([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string id)
        {
            var context = factory.CreateDbContext();

            var item = await context.DispatcherPinConfigurations.FirstOrDefaultAsync(i => i.Id == id);

            if (item != null)
            {
                context.Remove(item);
                await context.SaveChangesAsync();
            }

            return Result.Ok();

        }

        /// <summary>
        /// Reorders configurations with the same shift-then-renumber steps as icons and colours,
        /// across every configuration row.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Result> DispatchingPinConfigurationOrderUpdate([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string id, int order)
        {
            var context = factory.CreateDbContext();

            order++;

            var items = await context.DispatcherPinConfigurations.ToListAsync();

            if (items.Any(i => i.Priority == order))
            {
                var newPriorities = items.Where(i => i.Id != id).Where(i => i.Priority >= order).ToList();
                if (order > items.First(i => i.Id == id).Priority)
                {
                    newPriorities.Remove(newPriorities.FirstOrDefault(i => i.Priority == order));
                    order++;
                }
                newPriorities.ForEach(i => i.Priority++);
            };

            items.First(i => i.Id == id).Priority = order;

            await context.SaveChangesAsync();

            // Renumbering after the save assigns 1..n in stored priority order, so the moved row
            // keeps the relative place the shift gave it.
            items = await context.DispatcherPinConfigurations.OrderBy(i => i.Priority).ToListAsync();

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Priority = (i + 1);
            }

            await context.SaveChangesAsync();

            return Result.Ok();

        }


        /// <summary>
        /// Overwrites every editable field; Type becomes null when omitted, and Priority is written
        /// as given without shifting other rows, unlike the reorder field.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<DispatcherPinConfiguration> DispatchingPinConfigurationUpdate(string id, decimal opacity, string expression, int priority, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory, string colorId = null, string iconId = null, string type = null)
        {
            var context = factory.CreateDbContext();
            var colorRecord = await context.DispatcherPinConfigurations.FirstOrDefaultAsync(i => i.Id == id);

            colorRecord.Id = id;
            colorRecord.Type = type;

            // An empty colorId or iconId clears the reference, while null also leaves it null, so
            // the caller must resend current ids to keep them.
            colorRecord.ColorId = colorId == "" ? null : colorId;
            colorRecord.IconId = iconId == "" ? null : iconId;
            colorRecord.Opacity = opacity;
            colorRecord.Expression = expression;
            colorRecord.Priority = priority;
            colorRecord.Updated = DateTime.Now;

            await context.SaveChangesAsync();


            return colorRecord;

        }







        /// <summary>
        /// Moves every shipment on a load to one date and stamps the load's Updated time; the
        /// shipments are included so their dates change in the same save.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Load> DispatchingLoadShipmentDateUpdate(string loadId, DateTime date, [HotChocolate.Service] IDbContextFactory<CompanyDbContext>
   factory)
        {
            var context = factory.CreateDbContext();
            var load = await context.Loads.Where(s => s.Id == loadId).Include(s => s.Shipments).FirstOrDefaultAsync();
            // Each shipment gets the same date, replacing any dates that differed per shipment.
            load.Shipments.ForEach(s => s.Date = date);
            load.Updated = DateTime.Now;
            await context.SaveChangesAsync();
            return load;

        }

        #endregion

        #region "Truck Management"

        /// <summary>
        /// Creates a blank vehicle with a GUID id and empty name and notes, then reads it back by
        /// that id, as the driver add field does.
        /// </summary>
        [HotChocolate.Authorization.Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<Vehicle> DispatchingTruckAdd([HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var name = Guid.NewGuid().ToString();

            await context.Vehicle.AddAsync(new Vehicle() { Id = name, Added = DateTime.Now, Updated = DateTime.Now, Name = "", Notes = "" });
            await context.SaveChangesAsync();

            var newItem = await context.Vehicle.FirstOrDefaultAsync(v => v.Id == name);
            return newItem;
        }

        /// <summary>
        /// Finds the vehicle by id, removes it and returns Ok.
        /// </summary>
        [HotChocolate.Authorization.Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingTruckDelete(string id, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var item = await context.Vehicle.FirstOrDefaultAsync(v => v.Id == id);
            context.Vehicle.Remove(item);
            await context.SaveChangesAsync();
            return Result.Ok();
        }

        /// <summary>
        /// Overwrites make, model, name, notes, VIN and colour with whatever is passed, including
        /// nulls, while Year changes only when a value is given, so a null year keeps the stored
        /// one.
        /// </summary>
        [HotChocolate.Authorization.Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Vehicle> DispatchingTruckUpdate(string id, string name, string make, string model, string vIN, int? year, string notes, string color, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            var existing = await context.Vehicle.FirstOrDefaultAsync(v => v.Id == id);
            existing.Make = make;
            existing.Model = model;
            existing.Name = name;
            existing.Notes = notes;
            existing.VIN = vIN;
            if (year.HasValue)
            {
                existing.Year = year.Value;
            }
            existing.Color = color;
            existing.Updated = DateTime.Now;
            await context.SaveChangesAsync();
            return existing;
        }


        /// <summary>
        /// Sets or clears a load's truck, with "" meaning none, and appends a TruckAssigned log
        /// through the included Logs collection.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Load>> DispatchingLoadAssignTruck(string truckId, string loadId, [HotChocolate.Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var load = await context.Loads.Include(l => l.Logs).FirstOrDefaultAsync(l => l.Id == loadId);


            load.TruckId = truckId == "" ? null : truckId;
            load.Logs.Add(new LoadLog() { Added = DateTime.Now, Updated = DateTime.Now, Date = DateTime.Now, Id = Guid.NewGuid().ToString(), LoadId = load.Id, Status = "TruckAssigned" });

            await context.SaveChangesAsync();
            // The returned query includes the Truck so the client receives the assigned vehicle
            // together with the load.
            return context.Loads.Include(v => v.Truck).Where(l => l.Id == loadId);
        }

        #endregion



    }


}
