/*
 * Work order update input, where Id selects the order and Forms, when not null, replaces its
 * forms.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.FormTemplates.JsonModels;

namespace CalvaTra.Server.Core.GraphQL.Mutations.WorkOrders.Inputs
{
    public class WorkOrderUpdate
    {
        public long Id { get; set; }
        public List<DataGroup>? Forms { get; set; }
    }
}
