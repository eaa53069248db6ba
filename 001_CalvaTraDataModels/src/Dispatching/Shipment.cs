/*
 * Models one shipment with pickup and delivery addresses, its place on a load, links to rentals,
 * work orders and invoices, and a dated status log.
 */
using CalvaTra.DataModels.Addresses;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.WorkOrders;
using HotChocolate;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace CalvaTra.DataModels.Dispatching
{
    public class Shipment : BaseModel
    {
        public DateTime Date {get;set;}
        public int Number { get; set; }
        public Address PickupAddress { get; set; }
        public string PickupAddressId { get; set; }
        public Address DeliveryAddress { get; set; }
        public string DeliveryAddressId { get; set; }
        public string Tracking { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// The three link lists start empty and are hidden from GraphQL.
        /// </summary>
        [GraphQLIgnore]
        public List<RentalShipment> Rentals { get; set; } = new List<RentalShipment> ();
        [GraphQLIgnore]
        public List<WorkOrderShipment> WorkOrders { get; set; } = new List<WorkOrderShipment>();
        [GraphQLIgnore]
        public List<InvoiceShipment> Invoices { get; set; } = new List<InvoiceShipment>();
        public Load Load { get; set; }
        public string LoadId { get; set; }

        
        public List<ShipmentLog> Logs { get; set; } = new List<ShipmentLog>();
        /// <summary>
        /// Computed, not stored: the newest log's Status, or null when Logs is empty; unlike
        /// Load.Status it has no null check on Logs and relies on the initializer.
        /// </summary>
        [NotMapped]
        public string Status { get => Logs.OrderByDescending(l => l.Date).FirstOrDefault()?.Status; }
    }
}
