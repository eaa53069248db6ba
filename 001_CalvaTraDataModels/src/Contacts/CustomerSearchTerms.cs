using System;

namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// Search terms keyed by String, matching the String Id of Customer.
    /// </summary>
    public class CustomerSearchTerms : BaseSearchModel<String> { }
}
