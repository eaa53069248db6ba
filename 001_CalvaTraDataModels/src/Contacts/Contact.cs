namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// A contact record such as an Address's school district.
    /// </summary>
    public class Contact : BaseNamedModel
    {
    }
}
