/*
 * Adds load, logs and transaction-shipment fields to the GraphQL Shipment type. Each field builds
 * a local Fetch that queries all keys collected in a batch and passes it to an inline data loader
 * from the resolver context. The single parent Load uses a batch loader, and the lists use group
 * loaders keyed by ShipmentId. The transaction-shipment field runs up to three group loads
 * concurrently, one per kind of linked transaction, and merges their rows into one list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Services;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using HotChocolate.Types.Relay;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.GraphQL.Queries.Items.Dataloaders;
using CalvaTra.Server.Core.GraphQL.Queries.Sales.WorkOrders.Dataloaders;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Extensions
{

    [ExtendObjectType(typeof(Shipment))]
    public class ShipmentsExtension
    {
        
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public Task<Load> GetLoad([Parent] Shipment shipment, IResolverContext context, [Service] CompanyDbFactory factory)
        {
            async Task<IReadOnlyDictionary<string,Load>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
            {
                var list = await factory.CreateDbContext().Loads.Where(l => keys.Contains(l.Id)).ToListAsync(ct);

                return list.ToDictionary(l => l.Id);
            }

            return context.BatchDataLoader<string,Load>((IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                .LoadAsync(shipment.LoadId);
        }
        
        
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<ShipmentLog[]> GetLogs([Parent] Shipment shipment, IResolverContext context, [Service] CompanyDbFactory factory)
        {
            async Task<ILookup<string, ShipmentLog>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
            {
                // Sorting by Date descending before ToLookup keeps each shipment's logs newest
                // first, because lookup groups keep source order.
                var list = await factory.CreateDbContext().ShipmentLogs.Where(s => keys.Contains(s.ShipmentId)).OrderByDescending(s => s.Date).ToListAsync(ct);

                return list.ToLookup(s => s.ShipmentId);
            }

            return await context
                .GroupDataLoader<string, ShipmentLog>(
                    (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                .LoadAsync(shipment.Id);
        }
        
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        [GraphQLDescription("All the invoices, work orders and rentals on the shipment")]
        public async Task<List<ITransactionShipment>> GetTransactionShipments([Parent] Shipment shipment, IResolverContext context, [Service] CompanyDbFactory factory, bool includeRentals = true, bool includeInvoices = true, bool includeWorkOrders = true)
        {
            
            // A ConcurrentBag is needed because the tasks below add to it from different threads
            // at once. It also means the final list has no fixed order, neither between kinds nor
            // within them.
            var result = new ConcurrentBag<ITransactionShipment>();
            
            List<Task> tasks = new List<Task>();

            if (includeInvoices)
            {
                // Each enabled kind runs in its own Task.Run, so the three loads are started
                // without waiting on one another.
                tasks.Add(
                    Task.Run(async () =>
                    {
                        async Task<ILookup<string, InvoiceShipment>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
                        {
                            // Fetches invoice links for every shipment Id in the batch, and each
                            // shipment gets the rows whose ShipmentId equals its own Id, or none.
                            var list = await factory.CreateDbContext().InvoiceShipments.Where(i => keys.Contains(i.ShipmentId)).ToListAsync(ct);

                            return list.ToLookup(i => i.ShipmentId);
                        }

                        var invoiceShipments = await context
                            .GroupDataLoader<string, InvoiceShipment>(
                                (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                            .LoadAsync(shipment.Id);
                        
                        foreach (var invoiceShipment in invoiceShipments)
                        {
                            result.Add(invoiceShipment);
                        }
                    })
                );
            }

            if (includeWorkOrders)
            {
                tasks.Add(
                    Task.Run(async () =>
                    {
                        async Task<ILookup<string, WorkOrderShipment>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
                        {
                            // Same pattern for work orders: one query over the batch's shipment
                            // Ids, grouped by ShipmentId.
                            var list = await factory.CreateDbContext().WorkOrderShipments.Where(i => keys.Contains(i.ShipmentId)).ToListAsync(ct);

                            return list.ToLookup(w => w.ShipmentId);
                        }

                        var workOrderShipments = await context
                            .GroupDataLoader<string, WorkOrderShipment>(
                                (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                            .LoadAsync(shipment.Id);
                        
                        foreach (var workOrderShipment in workOrderShipments)
                        {
                            result.Add(workOrderShipment);
                        }
                    })
                );
            }

            if (includeRentals)
            {
                tasks.Add(
                    Task.Run(async () =>
                    {
                        async Task<ILookup<string, RentalShipment>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
                        {
                            // Rentals follow the same pattern, grouped by ShipmentId.
                            var list = await factory.CreateDbContext().RentalShipments.Where(r => keys.Contains(r.ShipmentId)).ToListAsync(ct);

                            return list.ToLookup(r => r.ShipmentId);
                        }

                        var rentalShipments = await context
                            .GroupDataLoader<string, RentalShipment>(
                                (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                            .LoadAsync(shipment.Id);
                        
                        foreach (var rentalShipment in rentalShipments)
                        {
                            result.Add(rentalShipment);
                        }
                    })
                );
            }

            // Awaiting every task before reading the bag ensures each enabled kind has added its
            // rows. If any task throws, the await rethrows and no partial list is returned.
            await Task.WhenAll(tasks);

            // ToList copies the bag into the List that the field's return type requires.
            return result.ToList();


        }
        
    }
}
