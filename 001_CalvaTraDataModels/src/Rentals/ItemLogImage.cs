/*
 * Stores one raw-byte image attached to a rental item log, both by id and by navigation.
 */
namespace CalvaTra.DataModels.Rentals {
    public class ItemLogImage : BaseModel {
        public RentalItemLog? Log {
            get; set;
        }
        public string? LogId {
            get; set;
        }
        public byte[]? Image {
            get; set;
        }
    }
}
