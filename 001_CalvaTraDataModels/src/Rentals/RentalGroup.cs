/*
 * Record holding a single name alongside the base model fields.
 */
namespace CalvaTra.DataModels.Rentals {
    public class RentalGroup : BaseModel {
        public string? Name {
            get; set;
        }
    }
}
