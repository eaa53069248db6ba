/*
 * Repair order for a customer's tool, carrying the complaint, instructions, repair notes, a status
 * key and optional detail lines, each reference kept as both an id and a navigation.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Tools;

namespace CalvaTra.DataModels.RepairOrders {
    public class RepairOrder : BaseModel {
        public string? CustomerId {
            get; set;
        }
        public Customer? Customer {
            get; set;
        }

        public long Number {
            get; set;
        }

        public string? StatusId {
            get; set;
        }

        public string? ToolId {
            get; set;
        }
        public Tool? Tool {
            get; set;
        }
        public string? Complaint {
            get; set;
        }
        public string? Instructions {
            get; set;
        }
        public string? RepairNotes {
            get; set;
        }
        /// <summary>
        /// Starts as null, unlike the rental lists, so callers must check for null before
        /// iterating.
        /// </summary>
        public List<RepairOrderDetail>? Details {
            get; set;
        }
    }
}
