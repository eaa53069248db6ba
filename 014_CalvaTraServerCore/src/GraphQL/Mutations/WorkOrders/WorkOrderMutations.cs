/*
 * Updates a work order's forms by loading the order by Id in a new company database context,
 * replacing Forms when given, saving, and returning the tracked entity.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.GraphQL.Mutations.WorkOrders.Inputs;
using CalvaTra.Server.Core.Services;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;

namespace CalvaTra.Server.Core.GraphQL.Mutations.WorkOrders
{
    [ExtendObjectType(typeof(Mutations))]
    public class WorkOrderMutations
    {
        [Authorize(Policy = "WorkOrdersUpdate")]
        public async Task<WorkOrder> WorkOrderUpdate(WorkOrderUpdate input, [Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();

            var workOrder = await context.WorkOrder.FindAsync(input.Id);

            if (workOrder == null)
            {
                // A missing order is reported as an ArgumentException naming the id, not as a
                // not-found result.
                throw new ArgumentException($"Work order '{input.Id}' not found.");
            }

            // A null Forms leaves the stored forms untouched, while an empty list replaces them
            // with none.
            if (input.Forms != null)
            {
                workOrder.Forms = input.Forms;
            }

            await context.SaveChangesAsync();

            return workOrder;
        }
    }
}
