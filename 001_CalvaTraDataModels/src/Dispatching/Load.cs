/*
 * Models a truck load: its number, truck, driver, shipments and a dated status log.
 */
using CalvaTra.DataModels.Trucking;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace CalvaTra.DataModels.Dispatching
{
    public class Load : BaseModel
    {
        public int Number { get; set; }
        public Vehicle Truck { get; set; }
        public string TruckId { get; set; }
        public Driver Driver { get; set; }
        public string DriverId { get; set; }
        public List<Shipment> Shipments { get; set; }
        public List<LoadLog> Logs { get; set; }
        /// <summary>
        /// Computed, not stored: the newest log's Status, or "" when Logs is null or empty; for
        /// example, logs at 9:00 Loaded and 14:00 Delivered give Delivered.
        /// </summary>
        [NotMapped]
        public string Status { get => Logs != null && Logs.Count > 0 ? Logs.OrderByDescending(l => l.Date).FirstOrDefault()?.Status : ""; }
    }
}
