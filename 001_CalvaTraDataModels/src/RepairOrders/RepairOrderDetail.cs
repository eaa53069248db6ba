/*
 * One numbered line of a repair order, linked only by RepairOrderId with no navigation back to the
 * order.
 */
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.RepairOrders {
    public class RepairOrderDetail : BaseModel {
        public string? RepairOrderId {
            get; set;
        }
        public long Line {
            get; set;
        }
        public string? ItemId {
            get; set;
        }
        public string? Description {
            get; set;
        }
        public decimal OrderQuantity {
            get; set;
        }
        /// <summary>
        /// Kept as a value separate from OrderQuantity; nothing here compares the two.
        /// </summary>
        public decimal ShipQuantity {
            get; set;
        }
    }
}
