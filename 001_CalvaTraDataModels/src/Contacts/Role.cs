/*
 * Declares Role as a BaseNamedModel subclass that adds no members of its own.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class Role : BaseNamedModel
    {
    }
}
