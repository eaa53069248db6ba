/*
 * GraphQL mutations that add, update and delete sales orders through SalesOrderService, each
 * guarded by its own authorization policy. All three read a web store id through the HTTP context
 * accessor. When that id is present, add and update force it onto the input, and update and delete
 * refuse orders that belong to another store. Update and delete load the order first and throw
 * NotFoundException when it is missing.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.Server.Core.GraphQL.Exceptions;
using CalvaTra.Server.Core.GraphQL.Mutations.SalesOrders.Inputs;
using CalvaTra.Server.Core.Services.SalesOrders;
using CalvaTra.Server.Core.GraphQL.Mutations.SalesOrders.Mappers;
using CalvaTra.Server.Core.Services.WebStores;
using Microsoft.AspNetCore.Http;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Types;
using HotChocolate.Validation;

namespace CalvaTra.Server.Core.GraphQL.Mutations.SalesOrders
{
    [ExtendObjectType(typeof(Mutations))]
    public class SalesOrderMutations
    {
        [Authorize(Policy = "Sales.SalesOrders.Add")]
        public Task<SalesOrderView?> SalesOrderAdd(
            SalesOrderAddInput input,
            [Service] SalesOrderService salesOrderService,
            [Service] SalesOrderInputMapper mapper,
            [Service] IHttpContextAccessor accessor)
        {
            var webStoreId = accessor.GetWebStoreId();

            // With no web store id, the input's own WebStoreId is kept, so the caller chooses the
            // store.
            if (webStoreId != null)
            {
                input.WebStoreId = webStoreId;
            }

            return salesOrderService.AddAsync(mapper.Map(input));
        }

        [Authorize(Policy = "Sales.SalesOrders.Update")]
        public async Task<SalesOrderView?> SalesOrderUpdate(
            SalesOrderUpdateInput input,
            [Service] SalesOrderService salesOrderService,
            [Service] SalesOrderInputMapper mapper,
            [Service] IHttpContextAccessor accessor)
        {
            SalesOrderView? salesOrder = await salesOrderService.FindByIdAsync(input.Id, true);

            if (salesOrder == null)
            {
                throw new NotFoundException("sales order", input.Id);
            }

            var webStoreId = accessor.GetWebStoreId();

            if (webStoreId != null)
            {
                // An order of another store is reported exactly like a missing one, so the caller
                // learns nothing about it.
                if (salesOrder.WebStoreId != webStoreId)
                {
                    throw new NotFoundException("sales order", input.Id);
                }

                input.WebStoreId = webStoreId;
            }

            // The cast lets the mapper copy the input's fields onto the loaded order, and
            // UpdateAsync then saves that order.
            mapper.Map((SalesOrderAddInput)input, salesOrder);

            return await salesOrderService.UpdateAsync(salesOrder);
        }

        [Authorize(Policy = "Sales.SalesOrders.Delete")]
        public async Task<bool> SalesOrderDelete(
            Guid id,
            [Service] SalesOrderService salesOrderService,
            [Service] IHttpContextAccessor accessor)
        {
            SalesOrderView? salesOrder = await salesOrderService.FindByIdAsync(id, false);

            if (salesOrder == null)
            {
                throw new NotFoundException("sales order", id);
            }

            var webStoreId = accessor.GetWebStoreId();

            // Nothing is mapped on delete, so the store id is only checked here and never written.
            if (webStoreId != null)
            {
                if (salesOrder.WebStoreId != webStoreId)
                {
                    throw new NotFoundException("sales order", id);
                }
            }
            
            return await salesOrderService.DeleteAsync(id);
        }
    }
}
