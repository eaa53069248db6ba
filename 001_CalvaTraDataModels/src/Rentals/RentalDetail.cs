/*
 * One priced item line on a rental, linked to both its item and its rental by id and by
 * navigation, with an item group and an optional overage charge.
 */
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Rentals {
    public class RentalDetail : BaseModel {
        public string? ItemGroup {
            get; set;
        }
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
            get;set;
        }
        public decimal Price {
            get;set;
        }
        public decimal ListPrice {
            get;set;
        }
        /// <summary>
        /// Stored rather than computed from Quantity and Price; Rental.Total sums this value across
        /// all lines.
        /// </summary>
        public decimal ExtendedPrice {
            get; set;
        }
        public string? TaxMode {
            get; set;
        }
        public decimal? OverageCharge { get; set; }
    }
}
