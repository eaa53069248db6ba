/*
 * Transfer shapes for the rental scheduler, the item tree and the pickers. KendoTask is the only
 * one with logic. Its TaskID, Start and End read from Id and from the delivery and pickup dates
 * until they are assigned. The rest are plain property bags, except RentalSelectItem, which copies
 * four fields from an Item when it is constructed.
 */
using System;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Server.Core.Areas.Rentals.Models
{
    /// <summary>A rental as a scheduler event (PascalCase JSON, SchedulerController.JsonSettings).</summary>
    public class KendoTask
    {
        public string Id { get; set; }
        // The scheduler's model id (schema id "taskId" from "TaskID"): the rental's id.
        private string taskId;
        /// <summary>
        /// Until TaskID is assigned, it follows Id. For example, with Id "r1" and no TaskID set,
        /// TaskID reads "r1". After TaskID = "x", it reads "x" even if Id changes.
        /// </summary>
        public string TaskID { get => taskId ?? Id; set => taskId = value; }
        public string RentalId { get; set; }
        public string RentalNo { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime DeliveryDate { get; set; }
        public DateTime PickupDate { get; set; }
        // The scheduler reads and writes an event's span as Start/End: the delivery and pickup dates.
        private DateTime? start;
        private DateTime? end;
        /// <summary>
        /// The fallback holds only while the field is unset. With DeliveryDate d and no Start
        /// assigned, Start reads d. Once the scheduler posts a Start, that value sticks and later
        /// DeliveryDate changes no longer show through.
        /// </summary>
        public DateTime Start { get => start ?? DeliveryDate; set => start = value; }
        public DateTime End { get => end ?? PickupDate; set => end = value; }
        public bool IsAllDay { get; set; }
        public DateTime? DeliverBy { get; set; }
        public string Items { get; set; }
        /// <summary>
        /// Total is a display string. TotalDecimal carries the numeric value beside it.
        /// </summary>
        public string Total { get; set; }
        public decimal TotalDecimal { get; set; }
        public string DeliveryCost { get; set; }
        public RentalStatus? Status { get; set; }
        public string DeliveryStatusId { get; set; }
        public string DeliveryStatus { get; set; }
        public string DeliveryType { get; set; }
        public string DeliveryTypeId { get; set; }
        public string PickupDriverId { get; set; }
        public string DeliveryDriverId { get; set; }
        public string PickupDriverName { get; set; }
        public string DeliveryDriverName { get; set; }
        public bool FirstRental { get; set; }
        public string CustomerId { get; set; }
    }

    public class KendoCategory
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public string Color { get; set; }
    }

    /// <summary>An item or group dropped on the calendar.</summary>
    public class NewRental
    {
        public string CustomerId { get; set; }
        public string ItemId { get; set; }
        public string ParentId { get; set; }
        /// <summary>
        /// Start and End are the calendar span the item or group was dropped on.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class DateChange
    {
        public DateTime Delivery { get; set; }
        public DateTime Pickup { get; set; }
        public DateTime DeliverBy { get; set; }
    }

    /// <summary>A node of the rental groups/items tree list.</summary>
    public class TreeViewRepsonse
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string ItemId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Status is a plain int, and the model itself gives it no enum or range.
        /// </summary>
        public int Status { get; set; }
        public bool HasChildren { get; set; }
    }

    /// <summary>An item for the item pickers of the rental edit screen.</summary>
    public class RentalSelectItem
    {
        /// <summary>
        /// The item must not be null; reading item.Id throws otherwise. ListPrice is copied as the
        /// picker's default price.
        /// </summary>
        public RentalSelectItem(Item item)
        {
            Id = item.Id;
            Description = item.Description;
            StockCode = item.StockCode;
            ListPrice = item.ListPrice;
        }

        public string Id { get; set; }
        public string Description { get; set; }
        public string StockCode { get; set; }
        public decimal ListPrice { get; set; }
    }

    public class RentalNotesDTO
    {
        public string Type { get; set; }
        public string Notes { get; set; }
    }

    public class RentalContractDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
    }
}
