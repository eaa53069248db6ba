using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.DataModels.Trucking
{
  /// <summary>
  /// Join between a numeric work order key and a string truck load key.
  /// </summary>
  public class OrderLoadMap
  {
    /// <summary>
    /// Navigations stay null until they are loaded or assigned.
    /// </summary>
    public WorkOrder WorkOrder { get; set; } = null!;
    public long WorkOrderId { get; set; }
    public TruckLoad TruckLoad { get; set; } = null!;
    public string TruckLoadId { get; set; } = string.Empty;
  }
}
