/*
 * Holds one name and value option attached to an order item.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class ItemOption
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
