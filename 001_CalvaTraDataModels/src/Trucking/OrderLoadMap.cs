using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.DataModels.Trucking
{
  /// <summary>
  /// Join between a numeric work order key and a string truck load key.
  /// </summary>
  public class OrderLoadMap
  {
    /// <summary>
    /// Navigations start as new empty objects, so they are never null even before loading.
    /// </summary>
    public WorkOrder WorkOrder { get; set; } = new WorkOrder();
    public long WorkOrderId { get; set; }
    public TruckLoad TruckLoad { get; set; } = new TruckLoad();
    public string TruckLoadId { get; set; } = string.Empty;
  }
}
