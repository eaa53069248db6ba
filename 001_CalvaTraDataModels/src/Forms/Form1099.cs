/*
 * Maps 1099 form records to table "v", placing each property by its CramField index from 0 to 22;
 * VendorId and PayeeVendorId both reference Vendor.
 */
using CalvaTra.DataModels.Contacts;
using System;

namespace CalvaTra.DataModels.Forms
{
    [CramTable("v")]
    public class Form1099
    {
        /// <summary>
        /// Id takes index 0 and carries no GraphQL attributes, unlike Invoice.Id.
        /// </summary>
        [CramField(0)]
        public long Id { get; set; }

        [CramField(1, ForeignTable = typeof(Vendor))]
        public string VendorId { get; set; }

        [CramField(2)]
        public string Field0 { get; set; }

        [CramField(3)]
        public long Field1 { get; set; }

        /// <summary>
        /// Entry and mortgage dates are nullable, so a record may lack either.
        /// </summary>
        [CramField(4)]
        public DateTime? EntryDate { get; set; }

        /// <summary>
        /// IncompleteForm and MultipleAccountCodes are strings, not booleans, so their values are
        /// kept as stored text.
        /// </summary>
        [CramField(5)]
        public string IncompleteForm { get; set; }

        [CramField(6)]
        public string Field2 { get; set; }

        [CramField(7)]
        public string Field3 { get; set; }

        [CramField(8)]
        public string Field4 { get; set; }

        [CramField(9)]
        public string MultipleAccountCodes { get; set; }

        /// <summary>
        /// Index 10 points at Vendor like index 1, so the two vendor ids can differ.
        /// </summary>
        [CramField(10, ForeignTable = typeof(Vendor))]
        public string PayeeVendorId { get; set; }

        /// <summary>
        /// Indexes 11 to 18 are non-nullable decimals, so absent amounts read as 0.
        /// </summary>
        [CramField(11)]
        public decimal Miscellaneous { get; set; }

        [CramField(12)]
        public decimal Rent { get; set; }

        [CramField(13)]
        public decimal Interest { get; set; }

        [CramField(14)]
        public decimal Royalty { get; set; }

        [CramField(15)]
        public decimal Attorneys { get; set; }

        [CramField(16)]
        public decimal OtherIncome { get; set; }

        [CramField(17)]
        public decimal Medical { get; set; }

        [CramField(18)]
        public decimal MortgagePrincipal { get; set; }

        [CramField(19)]
        public string ZipCodeId { get; set; }

        [CramField(20)]
        public DateTime? MortgageDate { get; set; }

        [CramField(21)]
        public string MortgageAddress1 { get; set; }

        [CramField(22)]
        public string MortgageAddress2 { get; set; }
    }
}
