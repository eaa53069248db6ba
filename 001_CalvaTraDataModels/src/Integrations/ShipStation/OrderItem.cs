/*
 * Describes one line of a ShipStation order: identity keys, SKU, name, image, weight, quantity,
 * prices, options, and create and modify times.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class OrderItem
    {
        public int OrderItemId { get; set; }

        public string LineItemKey { get; set; }

        public string SKU { get; set; }

        public string Name { get; set; }

        public string ImageURL { get; set; }

        public Weight Weight { get; set; }

        /// <summary>
        /// Quantity and ShippingAmount are strings, while UnitPrice and TaxAmount are integers, so
        /// only whole prices are held.
        /// </summary>
        public string Quantity { get; set; }

        public int UnitPrice { get; set; }

        public int TaxAmount { get; set; }

        public string ShippingAmount { get; set; }

        public string WarehouseLocation { get; set; }

        public ItemOption[] Option { get; set; }

        public int Product { get; set; }

        public string FullfillmentSKU { get; set; }

        public bool Adjustment { get; set; }

        public string UPC { get; set; }

        public string CreateDate { get; set; }

        public string ModifyDate { get; set; }
    }
}
