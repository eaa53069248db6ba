/*
 * A field's status flags; None, zero, is its only value.
 */
namespace CalvaTra.Server.Interfaces
{
    public enum StatusFlag
    {
        None = 0
    }
}
