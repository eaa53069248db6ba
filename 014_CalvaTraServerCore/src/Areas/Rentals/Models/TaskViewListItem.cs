/*
 * Builds the row shown in the dispatcher, trucking and yard lists from a Rental entity and its
 * Customer and ShippingCustomer. When a shipping customer is both named and loaded, the address,
 * postal code and main phone come from it; otherwise they come from the customer. The rental must
 * not be null, but any navigation property may be missing.
 */
using System;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Server.Core.Areas.Rentals.Models
{
    /// <summary>A row of the dispatcher, trucking and yard lists and of the customer's rentals search.</summary>
    public class TaskViewListItem
    {
        public string Id { get; set; }
        public string RentalId { get; set; }
        public long Number { get; set; }
        /// <summary>
        /// This is the integer value of RentalStatus, with 0 when the rental has none.
        /// </summary>
        public int Status { get; set; }
        public string CustomerName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public DateTime Delivery { get; set; }
        public DateTime Pickup { get; set; }
        public DateTime DeliverBy { get; set; }
        /// <summary>
        /// City, State and ItemsSummary are not filled by TaskViewListItemMapper; they keep their
        /// defaults unless set elsewhere.
        /// </summary>
        public string ItemsSummary { get; set; }
        public string Notes { get; set; }
        public string DeliveryNotes { get; set; }
        public string PickupNotes { get; set; }
    }

    public class TaskViewListItemMapper
    {
        public TaskViewListItem Map(Rental rental)
        {
            // shipTo needs both the id and the loaded navigation. An id whose ShippingCustomer was
            // not included falls back to the customer's details, not to nulls.
            var shipTo = !string.IsNullOrEmpty(rental.ShippingCustomerId) && rental.ShippingCustomer != null;
            return new TaskViewListItem
            {
                Id = rental.Id,
                RentalId = rental.Id,
                Number = rental.Number,
                Status = (int)(rental.Status ?? 0),
                CustomerName = rental.Customer?.Name ?? "",
                Address = shipTo ? rental.ShippingCustomer.StreetAddress : rental.Customer?.StreetAddress,
                PostalCode = shipTo ? rental.ShippingCustomer.ZipCodeId : rental.Customer?.ZipCodeId,
                Phone1 = shipTo ? rental.ShippingCustomer.Phone : rental.Customer?.HomePhone,
                Phone2 = rental.Customer?.OfficePhone,
                Delivery = rental.DeliveryDate,
                Pickup = rental.PickupDate,
                DeliverBy = rental.DeliverBy ?? new DateTime(),
                Notes = rental.Notes,
                DeliveryNotes = rental.DeliveryNotes,
                PickupNotes = rental.PickupNotes,
            };
        }
    }
}
