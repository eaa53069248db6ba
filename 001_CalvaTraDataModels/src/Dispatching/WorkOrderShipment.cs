/*
 * Links a shipment line to a work order by its long id; both are hidden from GraphQL.
 */
using CalvaTra.DataModels.WorkOrders;
using HotChocolate;

namespace CalvaTra.DataModels.Dispatching
{
    public class WorkOrderShipment: SalesTransactionShipment
    {
        
        [GraphQLIgnore]
        public WorkOrder WorkOrder { get; set; }
       
        [GraphQLIgnore]
        public long WorkOrderId { get; set; }
    }
}
