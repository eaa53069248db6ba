/*
 * Stores a named pin color for a user, ranked by Priority.
 */
namespace CalvaTra.DataModels.Dispatching
{
    public class DispatcherPinColor: BaseNamedModel
    {
        public string Color { get; set; }
        public int Priority { get; set; }
        public string UserId { get; set; }
    }
}
