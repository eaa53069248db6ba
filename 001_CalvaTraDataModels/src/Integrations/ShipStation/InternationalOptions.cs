/*
 * Describes a shipment's customs contents, customs items and a non-delivery integer code.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class InternationalOptions
    {
        public string Contents { get; set; }
        public CustomsItem[] CustomsItems { get; set; }
        public int NonDelivery { get; set; }
    }
}
