/*
 * Enum of when a rental's maintenance must happen; the default is OnNextMaintenance.
 */
namespace CalvaTra.DataModels {
    public enum RentalMaintenancePriority {
        OnNextMaintenance,
        BeforeNextRental
    };
}
