/*
 * The Assigned constant's value is "Assignment", not its own name.
 */
namespace CalvaTra.DataModels
{
    public static class ShipmentStatus
    {
        public const string Assigned = "Assignment";
    }
}
