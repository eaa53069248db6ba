/*
 * Describes a ShipStation product: identity, price and cost, box dimensions, weight in ounces,
 * category, a single tag, default domestic and international shipping codes, and customs details.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class Product
    {
        public int ProductId { get; set; }

        public string SKU { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Price, DefaultCost and CustomsValue are integers, so only whole amounts are held.
        /// </summary>
        public int Price { get; set; }

        public int DefaultCost { get; set; }

        public int Length { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int WeightOz { get; set; }

        public string InternalNotes { get; set; }

        public string FullfillmentSKU { get; set; }

        /// <summary>
        /// Create and modify times are kept as strings and are not parsed here.
        /// </summary>
        public string CreateDate { get; set; }

        public string ModifyDate { get; set; }

        public bool Active { get; set; }
        
        public ProductCategory ProductCategory { get; set; }
        
        public string ProductType { get; set; }

        public string WarehouseLocation { get; set; }

        public string DefaultCarrierCode { get; set; }

        public string DefaultServiceCode { get; set; }

        public string DefaultPackageCode { get; set; }

        /// <summary>
        /// The Intl codes parallel the domestic defaults above for international shipments.
        /// </summary>
        public string DefaultIntlCarrierCode { get; set; }

        public string DefaultIntlServiceCode { get; set; }

        public string DefaultIntlPackageCode { get; set; }

        public string DefaultConfirmation { get; set; }

        public string DefaultIntlConfirmation { get; set; }

        public string CustomsDescription { get; set; }

        public int CustomsValue { get; set; }

        public string CustomsTariffNo { get; set; }

        public string CustomsCountryCode { get; set; }

        public bool NoCustoms { get; set; }

        /// <summary>
        /// A single tag object, not a list.
        /// </summary>
        public ProductTag Tags { get; set; }
    }
}
