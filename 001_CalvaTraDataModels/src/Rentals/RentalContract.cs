
/*
 * Named contract record holding an HTML layout and a bill code.
 */
namespace CalvaTra.DataModels.Rentals {
    public class RentalContract : BaseNamedModel{
        public string? HtmlLayout {
            get; set;
        }

        public string? BillCode {
            get; set;
        }
    }
}
