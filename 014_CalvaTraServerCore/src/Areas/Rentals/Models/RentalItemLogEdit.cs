/*
 * Converts item log records (hours, miles, cleanliness, fuel and condition readings) between the
 * RentalItemLog entity and the grid's edit model. The status travels as a plain int: null becomes
 * 0 outward, and the int is cast back to RentalServiceStatus inward. Creating a log sets Id and
 * Added and then shares the field copy with the update overload.
 */
using System;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Server.Core.Areas.Rentals.Models
{
    /// <summary>An item log row of the item-log grid (check-out/check-in readings).</summary>
    public class RentalItemLogEdit
    {
        public string Id { get; set; }
        public string RentalId { get; set; }
        public string ItemId { get; set; }
        public string ItemDescription { get; set; }
        public decimal Hours { get; set; }
        public decimal Miles { get; set; }
        public bool IsClean { get; set; }
        public bool IsTankFull { get; set; }
        public string Condition { get; set; }
        public string MaintenanceNotes { get; set; }
        public DateTime Added { get; set; }
        /// <summary>
        /// This is the integer value of RentalServiceStatus. A null status on the entity arrives as
        /// 0.
        /// </summary>
        public int Status { get; set; }
    }

    public class RentalItemLogEditMapper
    {
        public RentalItemLogEdit Map(RentalItemLog log)
        {
            if (log == null) return null;
            return new RentalItemLogEdit
            {
                Id = log.Id,
                RentalId = log.RentalId,
                ItemId = log.ItemId,
                ItemDescription = log.Item?.Description,
                Hours = log.Hours,
                Miles = log.Miles,
                IsClean = log.IsClean,
                IsTankFull = log.IsTankFull,
                Condition = log.Condition,
                MaintenanceNotes = log.MaintenanceNotes,
                Added = log.Added,
                Status = (int)(log.Status ?? 0),
            };
        }

        public RentalItemLog Map(RentalItemLogEdit edit)
        {
            if (edit == null) return null;
            // Id and Added are set only here, at creation, with a null Id becoming an empty
            // string. The update overload leaves both alone, so an edited log keeps its original
            // Added.
            var log = new RentalItemLog { Id = edit.Id ?? string.Empty, Added = edit.Added };
            Map(edit, log);
            return log;
        }

        public void Map(RentalItemLogEdit edit, RentalItemLog log)
        {
            log.RentalId = edit.RentalId;
            log.ItemId = edit.ItemId;
            log.Hours = edit.Hours;
            log.Miles = edit.Miles;
            log.IsClean = edit.IsClean;
            log.IsTankFull = edit.IsTankFull;
            log.Condition = edit.Condition;
            log.MaintenanceNotes = edit.MaintenanceNotes;
            // The cast does not check the int. Any value, including one with no named member, is
            // stored as given.
            log.Status = (RentalServiceStatus)edit.Status;
        }
    }
}
