/*
 * Declares a search model that uses BaseSearchModel with string as its type argument and adds no
 * members.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class NameSearchTerms : BaseSearchModel<string>
    {
    }
}
