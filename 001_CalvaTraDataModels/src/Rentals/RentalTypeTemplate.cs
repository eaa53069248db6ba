/*
 * Named preset of rental days and allowed hours, both non-nullable integers.
 */
namespace CalvaTra.DataModels.Rentals {
    public class RentalTypeTemplate : BaseNamedModel {
        public int HoursAllowed {
            get; set;
        }
        public int Days {
            get; set;
        }
    }
}
