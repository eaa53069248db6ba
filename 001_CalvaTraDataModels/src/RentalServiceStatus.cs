/*
 * Enum of a rental unit's service state, from ready through to rented.
 */
namespace CalvaTra.DataModels {
    public enum RentalServiceStatus {
        Ready_to_Go,
        Needs_Serviced,
        Out_of_Service,
        Rented
    }
}
