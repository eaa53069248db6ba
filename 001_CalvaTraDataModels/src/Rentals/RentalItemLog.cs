/*
 * A condition record for a rented Item, linked to both the Item and the Rental by string id and
 * navigation. It holds hours, miles, cleanliness and fuel flags, maintenance notes and images.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.DataModels
{
  public class RentalItemLog : BaseModel
  {
    public string Condition { get; set; }
    public decimal Hours { get; set; }
    public bool IsClean { get; set; }
    public bool IsTankFull { get; set; }
    public Item Item { get; set; }
    public string ItemId { get; set; }
    /// <summary>
    /// The three enum fields are nullable, so null means not set; Hours and Miles instead default
    /// to 0.
    /// </summary>
    public RentalType? LogType { get; set; }
    public decimal Miles { get; set; }
    public string MaintenanceNotes { get; set; }
    public RentalMaintenancePriority? MaintenancePriority { get; set; }
    public string Notes { get; set; }
    public string RentalId { get; set; }
    public Rental Rental { get; set; }
    public RentalServiceStatus? Status { get; set; }
    /// <summary>
    /// Null until assigned or loaded.
    /// </summary>
    public List<ItemLogImage> Images { get; set; }
  }
}
