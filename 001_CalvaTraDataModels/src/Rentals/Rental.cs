/*
 * Models a rental order that ties a customer, an optional contract and a shipping name to its
 * detail lines, surcharges, logs, signatures, shipments and dates. The totals and the signed flag
 * are not stored; they are computed on every read from whatever the child lists hold at that
 * moment.
 */
using System.Collections.Generic;
using System.Linq;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvaTra.DataModels.Rentals {
    public class Rental : BaseModel {

        public Customer? Customer {
            get; set;
        }
        public string? CustomerId {
            get; set;
        }

        public string? ContractId {
            get; set;
        }
        public RentalContract? Contract {
            get; set;
        }

        /// <summary>
        /// True once the list holds at least one contract signature; an empty list gives false.
        /// </summary>
        public bool IsSigned { get => ContractSignatures.Count > 0; }

        public System.DateTime DeliveryDate {
            get; set;
        }

        public string? DeliveryNotes {
            get; set;
        }

        public System.DateTime? DeliverBy {
            get; set;
        }

        public string? Notes {
            get; set;
        }

        public long Number {
            get; set;
        }

        public System.DateTime PickupDate {
            get; set;
        }

        public string? PickupNotes {
            get; set;
        }

        public string? TaxCode {
            get; set;
        }

        public Name? ShippingCustomer {
            get; set;
        }
        public string? ShippingCustomerId {
            get; set;
        }

        public RentalStatus? Status {
            get; set;
        }

        /// <summary>
        /// Sums ExtendedPrice over Details only, leaving surcharges out; details of 10.00 and 5.50
        /// give 15.50, and an empty list gives 0.
        /// </summary>
        public decimal Total {
            get => Details.Sum(d => d.ExtendedPrice);
        }

        public decimal SurchargesTotal {
            get => Surcharges.Sum(d => d.ExtendedPrice);
        }

        public int? Days {
            get;
            set;
        }
        public int? HoursAllowed {
            get;
            set;
        }

        public bool IsCustomerPickup {
            get;
            set;
        }

        public List<RentalShipment>? Shipments {
            get;
            set;
        }

        /// <summary>
        /// These four lists start empty, so Total, SurchargesTotal and IsSigned work on a new
        /// Rental; Shipments and Dates start as null.
        /// </summary>
        public List<RentalContractSignature> ContractSignatures { get; set; } = new();
        public List<RentalDate>? Dates { get; set; }
        public List<RentalDetail> Details { get; set; } = new();
        public List<RentalItemLog> Logs { get; set; } = new();
        public List<RentalSurcharge> Surcharges { get; set; } = new();



        /// <summary>
        /// Returns null when Dates is null or empty, otherwise the RentalDetailId of the first
        /// entry; the next property does the same for the RentalDetail object.
        /// </summary>
        [NotMapped] public string? DateRentalDetailId { get => Dates == null || Dates.Count == 0 ? null : Dates.Select(d => d.RentalDetailId).FirstOrDefault(); }
        [NotMapped] public RentalDetail? DateRentalDetail { get => Dates == null || Dates.Count==0 ? null : Dates.Select(d=>d.RentalDetail).FirstOrDefault(); }
    }
}
