/*
 * Adds item and shipment fields to the SalesTransactionShipment type, resolving each through an
 * injected data loader so lookups across many transaction rows are batched.
 */
using System;
using System.Collections.Concurrent;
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
using CalvaTra.Server.Core.GraphQL.Queries.DataLoaders;
using CalvaTra.Server.Core.GraphQL.Queries.Items.Dataloaders;
using CalvaTra.Server.Core.GraphQL.Queries.Sales.WorkOrders.Dataloaders;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Extensions
{
    [ExtendObjectType(typeof(SalesTransactionShipment))]
    public class SalesTransactionShipmentExtension
    {
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<Item> GetItem([Parent] SalesTransactionShipment salesTransaction, ItemByIdDataloader loader)
        {
            // A missing ItemId yields null without touching the loader.
            if(salesTransaction.ItemId == null)
                return null;
            // Passing CancellationToken.None means this load is not tied to the request's
            // cancellation.
            return await loader.LoadAsync(salesTransaction.ItemId, CancellationToken.None);
        }
        
        [AuthorizeAttribute(Policy = "Sales.Dispatcher.View")]
        public async Task<Shipment> GetShipment([Parent] SalesTransactionShipment salesTransaction, GetShipmentByIdDataLoader loader)
        {
            if(salesTransaction.ShipmentId == null)
                return null;
            // Reuses the Shipment navigation if it was already loaded with the row, and only falls
            // back to the batched loader, keyed by ShipmentId, when it is null.
            return salesTransaction.Shipment ?? await loader.LoadAsync(salesTransaction.ShipmentId, CancellationToken.None);
        }
    }
}
