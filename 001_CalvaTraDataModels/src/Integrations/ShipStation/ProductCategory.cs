/*
 * Names a product category by integer id.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class ProductCategory
    {
        public int CategoryId { get; set; }

        public string Name { get; set; }
    }
}
