/*
 * Enum tagging a note as pickup, delivery or general; the default is Pickup.
 */
namespace CalvaTra.DataModels {
    public enum NoteTypes {
        Pickup,
        Delivery,
        General
    }
}
