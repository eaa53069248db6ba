using HotChocolate.Types;

namespace CalvaTra.DataModels.Dispatching
{
    /// <summary>
    /// A transaction's link to a shipment: RentalShipment, InvoiceShipment or WorkOrderShipment.
    /// </summary>
    [InterfaceType("TransactionShipment")]
    public interface ITransactionShipment
    {
        string Id { get; set; }
        Shipment Shipment { get; set; }
        string ShipmentId { get; set; }
    }
}
