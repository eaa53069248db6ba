/*
 * Holds one customs declaration line: a description, a whole-number quantity, a decimal value, a
 * tariff code and a country of origin.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    /// <summary>
    /// One line of InternationalOptions.CustomsItems.
    /// </summary>
    public class CustomsItem
    {
        public string Description { get; set; }
        public int Quantity { get; set; }
        public decimal Value { get; set; }
        public string HarmonizedTariffCode { get; set; }
        public string CountryOfOrigin { get; set; }
    }
}
