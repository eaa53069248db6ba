/*
 * Adds truck, driver, shipments and logs fields to the GraphQL Load type, each gated by the same
 * dispatcher view policy. Every field defines a local Fetch that runs one query for all keys
 * gathered in a batch. It hands that Fetch to an inline data loader from the resolver context, so
 * many loads resolved in one request share a round trip. Single references use batch loaders keyed
 * by Id, and one-to-many lists use group loaders keyed by LoadId.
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

    [ExtendObjectType(typeof(Load))]
    public class LoadExtension
    {
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<Vehicle> GetTruck([Parent] Load load, IResolverContext context, [Service] CompanyDbFactory factory)
        {
            // A load with no truck resolves to null without queuing a key.
            if(load.TruckId == null)
                return null;
            
            async Task<IReadOnlyDictionary<string, Vehicle>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
            {
                // Keys holds every truck Id collected in the batch, so this is one Contains query
                // covering all of them.
                var list = await factory.CreateDbContext().Vehicle.Where(v =>
                    keys.Contains(v.Id)).ToListAsync(ct);

                return list.ToDictionary(v => v.Id);
            }

            return await context
                .BatchDataLoader<string, Vehicle>(
                    (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                .LoadAsync(load.TruckId);
            
        }
        
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<Driver> GetDriver([Parent] Load load, IResolverContext context, [Service] CompanyDbFactory factory)
        {
            // Same null short-circuit as the truck: an unassigned driver never reaches the loader.
            if(load.DriverId == null)
                return null;
            async Task<IReadOnlyDictionary<string, Driver>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
            {
                var list = await factory.CreateDbContext().Drivers.Where(d => keys.Contains(d.Id)).ToListAsync(ct);
                return list.ToDictionary(d => d.Id);
            }

            return await context
                .BatchDataLoader<string, Driver>(
                    (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                .LoadAsync(load.DriverId);
            
        }

        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<Shipment[]> GetShipments([Parent] Load load, IResolverContext context, [Service] CompanyDbFactory factory)
        {
            // Groups shipments by LoadId, so a load with no shipments gets an empty array back
            // from the group loader.
            async Task<ILookup<string, Shipment>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
            {
                // Sorting by Date before ToLookup keeps each load's shipments oldest first,
                // because lookup groups keep source order.
                var list = await factory.CreateDbContext().Shipments.Where(s => keys.Contains(s.LoadId)).OrderBy(s => s.Date).ToListAsync(ct);

                return list.ToLookup(s => s.LoadId);
            }

            // The key is load.Id rather than a shipment key, because the lookup is grouped by each
            // shipment's LoadId.
            return await context
                .GroupDataLoader<string, Shipment>(
                    (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                .LoadAsync(load.Id);
        }
        
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<LoadLog[]> GetLogs([Parent] Load load, IResolverContext context, [Service] CompanyDbFactory factory)
        {
            async Task<ILookup<string, LoadLog>> Fetch(IReadOnlyList<string> keys, CancellationToken ct)
            {
                // Logs are not sorted here, so their order within each load is whatever the
                // database returns.
                var list = await factory.CreateDbContext().LoadLogs.Where(l => keys.Contains(l.LoadId)).ToListAsync(ct);

                return list.ToLookup(l => l.LoadId);
            }

            return await context
                .GroupDataLoader<string, LoadLog>(
                    (IReadOnlyList<string> keys, CancellationToken ct) => Fetch(keys, ct))
                .LoadAsync(load.Id);
        }

    }
}
