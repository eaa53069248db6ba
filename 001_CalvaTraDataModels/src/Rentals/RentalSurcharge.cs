/*
 * An extra charge line on a rental, shaped like a rental detail but without an item group or an
 * overage charge.
 */
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Rentals {
    public class RentalSurcharge : BaseModel {
        public string? ItemId {
            get; set;
        }
        public Item? Item {
            get; set;
        }
        public string? RentalId {
            get; set; }
        public Rental? Rental {
            get; set;
        }
        public decimal Quantity {
            get; set;
        }
        public decimal Price {
            get; set;
        }
        public decimal ListPrice {
            get; set;
        }
        /// <summary>
        /// Rental.SurchargesTotal sums this value, and it is kept out of Rental.Total.
        /// </summary>
        public decimal ExtendedPrice {
            get; set;
        }
        public string? TaxMode {
            get; set;
        }
    }
}
