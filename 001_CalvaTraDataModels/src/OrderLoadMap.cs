/*
 * Links one work order to one truck load, holding each side as an object and an id.
 */
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.DataModels
{
    public class OrderLoadMap
    {
        public WorkOrder WorkOrder { get; set; }
        public long WorkOrderId { get; set; }

        public TruckLoad TruckLoad { get; set; }
        public string TruckLoadId { get; set; }

    }
}
