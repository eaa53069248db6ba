using System.Collections.Generic;

namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// Maps to the legacy customer table "C" (table customer). Only the columns the code and the
    /// database functions use are listed; Field51 and Field52 are the record's fields 51 and 52.
    /// </summary>
    [CramTable("C")]
    public class Customer
    {
        [CramField(0)]
        public string Id { get; set; }

        public string Name { get; set; }

        public string Attention { get; set; }

        public string StreetAddress { get; set; }

        public string ZipCodeId { get; set; }

        /// <summary>
        /// Navigation for ZipCodeId.
        /// </summary>
        public ZipCode ZipCode { get; set; }

        public string ZipExt { get; set; }

        public string Email { get; set; }

        public string OfficePhone { get; set; }

        public string HomePhone { get; set; }

        public string Fax { get; set; }

        public string PrintCode { get; set; }

        public string Message1 { get; set; }

        public string Message2 { get; set; }

        public string Message3 { get; set; }

        public string Alert { get; set; }

        public string ContactPerson { get; set; }

        public string SecondaryAddress { get; set; }

        public string ShipAddress2 { get; set; }

        public string ShipAddress3 { get; set; }

        public string ShipAddress4 { get; set; }

        /// <summary>
        /// Formerly mail_invoice.
        /// </summary>
        public string ContactType { get; set; }

        public string TaxStatus { get; set; }

        [CramField(51)]
        public string Field51 { get; set; }

        [CramField(52)]
        public string Field52 { get; set; }

        public string CustomerTypeId { get; set; }

        // Read by the rentals scheduler (ship-to of a new rental) and the geocoding page (staleness).
        public string ShipToNameId { get; set; }
        public System.DateTime Updated { get; set; }

        public CustomerType CustomerType { get; set; }

        /// <summary>
        /// The posted totals, sharing this customer's Id.
        /// </summary>
        public CustomerPosted CustomerPosted { get; set; }

        /// <summary>
        /// Not part of the record. It is filled only when locations are loaded.
        /// </summary>
        public List<Location> Locations { get; set; }
    }
}
