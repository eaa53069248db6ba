/*
 * Enum of a rental's lifecycle stages; Not_Set is 0 and so the default.
 */
namespace CalvaTra.DataModels {
    public enum RentalStatus {
        Not_Set,
        Confirmed,
        Booked,
        Delivered,
        Returned,
        Ready_for_Pickup
    }
}
