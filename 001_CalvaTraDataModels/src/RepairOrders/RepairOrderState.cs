/*
 * Named record pairing a state id with its state text.
 */
namespace CalvaTra.DataModels.RepairOrders {
    public class RepairOrderState : BaseNamedModel {
        public string? StateId {
            get; set;
        }
        public string? State {
            get; set;
        }
    }
}
