/*
 * Describes one numbered truck load on a date, with its assigned truck and driver and the work
 * orders it carries through OrderLoadMap links.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.Users;

namespace CalvaTra.DataModels
{
    public class TruckLoad : BaseModel
    {
        public int LoadNumber { get; set; }

        public DateTime Date { get; set; }

        public List<OrderLoadMap> Orders { get; set; }

        public Vehicle Truck { get; set; }
        public string TruckId { get; set; }

        public Driver Driver { get; set; }
        public string DriverId { get; set; }
    }
}
