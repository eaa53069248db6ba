/*
 * Enum of how a rental is handed over; the default is Delivery (0), not NotSet (2).
 */
namespace CalvaTra.DataModels {
    public enum RentalType {
        Delivery,
        Pickup,
        NotSet
    }
}
