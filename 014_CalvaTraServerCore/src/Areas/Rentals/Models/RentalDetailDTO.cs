/*
 * Maps rental lines between the RentalDetail entity and the DTO the edit screen works with. The
 * outgoing map flattens the line's Item into a description and a stock code. The incoming maps
 * either build a new line or write the editable fields onto an existing one. The three-argument
 * overload does the copying for both incoming paths.
 */
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Server.Core.Areas.Rentals.Models
{
    /// <summary>A rental line as the rental edit screen shows it (item description from the item).</summary>
    public class RentalDetailDTO
    {
        public string Id { get; set; }
        public string RentalId { get; set; }
        public string ItemId { get; set; }
        public string ItemDescription { get; set; }
        public string GroupId { get; set; }
        public string StockCode { get; set; }
        public decimal Price { get; set; }
        public decimal? ListPrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal ExtendedPrice { get; set; }
        public string TaxMode { get; set; }
        public decimal OverageCharge { get; set; }
        public string MaintenanceNotes { get; set; }
        /// <summary>
        /// MaintenanceNotes and Hours are never set by the mapper, so they stay null in every DTO
        /// it produces.
        /// </summary>
        public decimal? Hours { get; set; }
    }

    public class RentalDetailDTOMapper
    {
        public RentalDetailDTO Map(RentalDetail detail)
        {
            if (detail == null) return null;
            return new RentalDetailDTO
            {
                Id = detail.Id,
                RentalId = detail.RentalId,
                ItemId = detail.ItemId,
                ItemDescription = detail.Item?.Description,
                StockCode = detail.Item?.StockCode,
                GroupId = detail.ItemGroup,
                Price = detail.Price,
                ListPrice = detail.ListPrice,
                Quantity = detail.Quantity,
                ExtendedPrice = detail.ExtendedPrice,
                TaxMode = detail.TaxMode,
                OverageCharge = detail.OverageCharge ?? 0,
            };
        }

        public RentalDetail Map(RentalDetailDTO dto)
        {
            if (dto == null) return null;
            var detail = new RentalDetail();
            Map(dto, detail);
            // The Id is set after the copy. An empty or null dto.Id keeps whatever Id the new
            // RentalDetail already holds, and any other value overwrites it.
            detail.Id = string.IsNullOrEmpty(dto.Id) ? detail.Id : dto.Id;
            return detail;
        }

        /// <summary>
        /// This writes onto an existing detail and never touches its Id. It also skips description,
        /// stock code, maintenance notes and hours. The detail must not be null.
        /// </summary>
        public void Map(RentalDetailDTO dto, RentalDetail detail)
        {
            detail.RentalId = dto.RentalId;
            detail.ItemId = dto.ItemId;
            detail.ItemGroup = dto.GroupId;
            detail.Price = dto.Price;
            // A null ListPrice from the client keeps the stored list price instead of clearing it.
            detail.ListPrice = dto.ListPrice ?? detail.ListPrice;
            detail.Quantity = dto.Quantity;
            detail.ExtendedPrice = dto.ExtendedPrice;
            detail.TaxMode = dto.TaxMode;
            detail.OverageCharge = dto.OverageCharge;
        }
    }
}
