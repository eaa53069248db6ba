/*
 * A dated span for a WorkOrder keyed by long, matching WorkOrder.Id. An optional Item is reached
 * through the WorkOrderDetail property and WorkOrderDetailId.
 */
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels
{
  public class WorkOrderDate : BaseDateModel<WorkOrder, long>
  {
    public Item WorkOrderDetail { get; set; }
    public string WorkOrderDetailId { get; set; }
  }
}
