/*
 * Adds a link to a rental detail line on top of the shared date model for rentals.
 */
namespace CalvaTra.DataModels.Rentals {
    public class RentalDate : BaseDateModel<Rental, string>
    {
        public RentalDetail? RentalDetail {
            get; set;
        }
        public string? RentalDetailId {
            get; set;
        }
    }
}
