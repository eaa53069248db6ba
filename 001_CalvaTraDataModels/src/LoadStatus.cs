/*
 * Load status strings built with nameof, so each value equals its constant's name, for example
 * DriverAssigned is "DriverAssigned".
 */
namespace CalvaTra.DataModels
{
    public static class LoadStatus
    {
        public const string Loaded = nameof(Loaded);
        public const string DriverAssigned = nameof(DriverAssigned);
        public const string TruckAssigned = nameof(TruckAssigned);
        public const string Delivered = nameof(Delivered);
    }
}
