/*
 * Street address model built on BaseModel: two free-text lines plus a ZipCode reference, held both
 * as the navigation object and as its string key ZipCodeId.
 */
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvaTra.DataModels.Addresses
{
    public class Address : BaseModel
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public ZipCode ZipCode { get; set; }
        public string ZipCodeId { get; set; }
    }
}
