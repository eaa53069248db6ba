/*
 * Zip code search criteria, adding nothing to BaseSearchModel over String.
 */
using CalvaTra.DataModels.Contacts;
using System;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels.Contacts
{
    public class ZipCodeSearchTerms : BaseSearchModel<String> { }
}
