/*
 * Adds a salesTransaction field to WorkOrderShipment that resolves the linked work order through
 * the injected WorkOrderByIdDataloader.
 */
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
using CalvaTra.Server.Core.GraphQL.Queries.Items.Dataloaders;
using CalvaTra.Server.Core.GraphQL.Queries.Sales.WorkOrders.Dataloaders;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Extensions
{
    [ExtendObjectType(typeof(WorkOrderShipment))]
    public class WorkOrderShipmentExtension
    {
        /// <summary>
        /// Gated by the WorkOrdersRead policy rather than the dispatcher policy used by the other
        /// shipment extensions.
        /// </summary>
        [AuthorizeAttribute(Policy = "WorkOrdersRead")]
        public Task<WorkOrder> GetSalesTransaction([Parent] WorkOrderShipment workOrderShipment, WorkOrderByIdDataloader loader)
        {
            // WorkOrderId is passed as is, and CancellationToken.None leaves the load unaffected
            // by request cancellation.
            return loader.LoadAsync(workOrderShipment.WorkOrderId, CancellationToken.None);
        }

    }
}
