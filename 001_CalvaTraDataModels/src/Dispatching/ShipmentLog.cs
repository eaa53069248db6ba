/*
 * Records one dated status entry for a shipment; the back-reference and its id are hidden from
 * GraphQL.
 */
using HotChocolate;
using System;

namespace CalvaTra.DataModels.Dispatching
{
    public class ShipmentLog: BaseModel
    {
        [GraphQLIgnore]
        public Shipment Shipment { get; set; }
        [GraphQLIgnore]
        public string ShipmentId { get; set; }
        public DateTime Date { get; set; }
        public string Status { get; set; }
    }
}
