/*
 * Holds a weight's integer value with units as text and code.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class Weight
    {
        public int Value { get; set; }
        public string Units { get; set; }
        public int WeightUnits { get; set; }
    }
}
