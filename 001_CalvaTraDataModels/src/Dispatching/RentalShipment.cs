/*
 * Links a shipment to a rental and one rental detail; RentalId and ShipmentId start empty rather
 * than null, while RentalDetailId starts null.
 */
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.DataModels.Dispatching
{
    public class RentalShipment: BaseModel, ITransactionShipment
    {
        public Rental Rental { get; set; }
        public string RentalId { get; set; } = string.Empty;
        public Shipment Shipment { get; set; }
        public string ShipmentId { get; set; } = string.Empty;
        public RentalDetail RentalDetail { get; set; }
        public string RentalDetailId { get; set; }
    }
}
