/*
 * Names a product tag by integer id.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class ProductTag
    {
        public int TagId { get; set; }

        public string Name { get; set; }
    }
}
