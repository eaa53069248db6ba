/*
 * Vendor search criteria, adding nothing to BaseSearchModel over String.
 */
using CalvaTra.DataModels.Contacts;
using System;

namespace CalvaTra.DataModels.Contacts
{
    public class VendorSearchTerms : BaseSearchModel<String>
    {
    }
}
