/*
 * Records one signature text together with its own HTML layout, linked to a rental by RentalId.
 */
namespace CalvaTra.DataModels.Rentals {
    public class RentalContractSignature : BaseModel {
        public string? Signature {
            get; set;
        }
        public string? HtmlLayout {
            get; set;
        }

        public string? RentalId {
            get; set;
        }
    }
}
