/*
 * Which way a table search runs from its start id: up or down.
 */
namespace CalvaTra.Server.Interfaces
{
    public enum SearchDirection
    {
        Up,
        Down
    }
}
