/*
 * Converts a Rental entity to and from a flat transfer object that carries only the rental's own
 * columns plus three computed values. Mapping to the DTO is null-safe and reads the computed
 * totals and the signed flag only when the collection each depends on is loaded. Mapping back
 * builds a new, detached Rental from the scalar fields alone, so the computed values never flow
 * back into the entity.
 */
using System;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Server.Core.Areas.Rentals.Models
{
    /// <summary>A rental's own fields, as the rental screens and the legacy invoicing fetch read them.</summary>
    public class RentalDTO
    {
        public string Id { get; set; }
        public DateTime Added { get; set; }
        public DateTime Updated { get; set; }
        /// <summary>
        /// This is the entity's concurrency token. Map copies it in both directions, so an update
        /// built from the DTO carries the version the client read.
        /// </summary>
        public byte[] RowVersion { get; set; }
        public string CustomerId { get; set; }
        public string ContractId { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string DeliveryNotes { get; set; }
        public DateTime? DeliverBy { get; set; }
        public string Notes { get; set; }
        public long Number { get; set; }
        public DateTime PickupDate { get; set; }
        public string PickupNotes { get; set; }
        public string TaxCode { get; set; }
        public string ShippingCustomerId { get; set; }
        public RentalStatus? Status { get; set; }
        public int? Days { get; set; }
        public int? HoursAllowed { get; set; }
        public bool IsCustomerPickup { get; set; }
        public decimal Total { get; set; }
        public decimal SurchargesTotal { get; set; }
        public bool IsSigned { get; set; }
    }

    public class RentalDTOMapper
    {
        /// <summary>
        /// A null rental maps to null, so callers can pass the result of a lookup that found
        /// nothing.
        /// </summary>
        public RentalDTO Map(Rental rental)
        {
            if (rental == null) return null;
            // Total, SurchargesTotal and IsSigned are set to 0, 0 and false when Details,
            // Surcharges or ContractSignatures is null (not loaded). Otherwise they come from the
            // entity's own properties. So a rental fetched without its lines reports a zero total,
            // not a computed one.
            return new RentalDTO
            {
                Id = rental.Id,
                Added = rental.Added,
                Updated = rental.Updated,
                RowVersion = rental.RowVersion,
                CustomerId = rental.CustomerId,
                ContractId = rental.ContractId,
                DeliveryDate = rental.DeliveryDate,
                DeliveryNotes = rental.DeliveryNotes,
                DeliverBy = rental.DeliverBy,
                Notes = rental.Notes,
                Number = rental.Number,
                PickupDate = rental.PickupDate,
                PickupNotes = rental.PickupNotes,
                TaxCode = rental.TaxCode,
                ShippingCustomerId = rental.ShippingCustomerId,
                Status = rental.Status,
                Days = rental.Days,
                HoursAllowed = rental.HoursAllowed,
                IsCustomerPickup = rental.IsCustomerPickup,
                Total = rental.Details == null ? 0 : rental.Total,
                SurchargesTotal = rental.Surcharges == null ? 0 : rental.SurchargesTotal,
                IsSigned = rental.ContractSignatures != null && rental.IsSigned,
            };
        }

        /// <summary>
        /// This builds a fresh Rental, not an update of a tracked one. Total, SurchargesTotal and
        /// IsSigned are not copied back, and the result has no lines, surcharges or signatures.
        /// </summary>
        public Rental Map(RentalDTO dto)
        {
            if (dto == null) return null;
            return new Rental
            {
                Id = dto.Id,
                Added = dto.Added,
                Updated = dto.Updated,
                RowVersion = dto.RowVersion,
                CustomerId = dto.CustomerId,
                ContractId = dto.ContractId,
                DeliveryDate = dto.DeliveryDate,
                DeliveryNotes = dto.DeliveryNotes,
                DeliverBy = dto.DeliverBy,
                Notes = dto.Notes,
                Number = dto.Number,
                PickupDate = dto.PickupDate,
                PickupNotes = dto.PickupNotes,
                TaxCode = dto.TaxCode,
                ShippingCustomerId = dto.ShippingCustomerId,
                Status = dto.Status,
                Days = dto.Days,
                HoursAllowed = dto.HoursAllowed,
                IsCustomerPickup = dto.IsCustomerPickup,
            };
        }
    }
}
