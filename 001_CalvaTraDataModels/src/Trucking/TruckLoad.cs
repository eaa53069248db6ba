/*
 * A truck load for one date. The truck and driver are each linked by a string id and a navigation,
 * and its work orders are listed through OrderLoadMap rows.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.DataModels.Trucking
{
  public class TruckLoad : BaseModel
  {
    public int LoadNumber { get; set; }
    public DateTime Date { get; set; }
    public Vehicle Truck { get; set; }
    public string TruckId { get; set; }
    public Driver Driver { get; set; }
    public string DriverId { get; set; }
    /// <summary>
    /// Starts as an empty list, so orders can be added at once. Each OrderLoadMap pairs a long
    /// WorkOrderId with this load's string Id.
    /// </summary>
    public List<OrderLoadMap> Orders{ get; set; } = new List<OrderLoadMap>();
  }
}
