/*
 * Two transport strings whose values equal their names through nameof.
 */
namespace CalvaTra.DataModels
{
    public static class TransportType
    {
        public const string Delivery = nameof(Delivery);
        public const string Pickup = nameof(Pickup);
    }
}
