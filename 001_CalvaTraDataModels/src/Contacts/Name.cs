/*
 * Models a name record with CramField indices 0 to 49 under CramTable. It covers contact details,
 * inquiry and life dates, family and bill-to ids, subscription, shipping, GPS and tax data. Only
 * the zip code field declares a ForeignTable, pointing to ZipCode. The ZipCode navigation property
 * and the Locations list carry no CramField index, so they sit outside the indexed field set.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable("N")]
    public class Name
    {
        #nullable enable
        [CramField(0)]
        public string? Id { get; set; }

        [CramField(1)]
        public string? FullName { get; set; }

        [CramField(2)]
        public string? Attention { get; set; }

        [CramField(3)]
        public string? StreetAddress { get; set; }

        [CramField(4, ForeignTable = typeof(ZipCode))]
        public string? ZipCodeId { get; set; }

        /// <summary>
        /// ZipCode has no CramField attribute, so it is not one of the indexed fields. It is an
        /// object reference beside ZipCodeId, and this class does not keep the two in step.
        /// </summary>
        public ZipCode? ZipCode { get; set; }

        [CramField(5)]
        public string? ZipExt { get; set; }

        [CramField(6)]
        public string? Email { get; set; }

        [CramField(7)]
        public string? Phone { get; set; }

        [CramField(8)]
        public string? PrintCode { get; set; }

        [CramField(9)]
        public string? Title { get; set; }

        [CramField(10)]
        public string? GreetingName { get; set; }

        [CramField(11)]
        public DateTime? FirstInquiryDate { get; set; }

        [CramField(12)]
        public DateTime? ReviewDate { get; set; }

        [CramField(13)]
        public DateTime? LastInquiryDate { get; set; }

        [CramField(14)]
        public string? Comment { get; set; }

        [CramField(15)]
        public string? MultiCodeY { get; set; }

        [CramField(16)]
        public string? MultiCodeZ { get; set; }

        /// <summary>
        /// The bill-to customer ids at 17 and 18 and the father and mother name ids at 21 and 22
        /// carry no ForeignTable, so no link is declared for them.
        /// </summary>
        [CramField(17)]
        public string? BillTo0CustomerId { get; set; }

        [CramField(18)]
        public string? BillTo1CustomerId { get; set; }

        [CramField(19)]
        public DateTime? BirthDate { get; set; }

        [CramField(20)]
        public DateTime? DeathDate { get; set; }

        [CramField(21)]
        public string? FatherNameId { get; set; }

        [CramField(22)]
        public string? MotherNameId { get; set; }

        [CramField(23)]
        public string? Sex { get; set; }

        [CramField(24)]
        public string? Fax { get; set; }

        [CramField(25)]
        public string? OldId { get; set; }

        [CramField(26)]
        public string? Spare0 { get; set; }

        [CramField(27)]
        public string? Spare1 { get; set; }

        [CramField(28)]
        public string? ContactPerson { get; set; }

        [CramField(29)]
        public string? FedId { get; set; }

        [CramField(30)]
        public string? SubscriptionCode { get; set; }

        [CramField(31)]
        public DateTime? StartDate { get; set; }

        [CramField(32)]
        public DateTime? ExpireDate { get; set; }

        [CramField(33)]
        public string? BillCode { get; set; }

        [CramField(34)]
        public string? MessageImprintNumber { get; set; }

        [CramField(35)]
        public string? ShipResidentialCommercial { get; set; }

        /// <summary>
        /// GpsLatitude and GpsLongitude are non-nullable decimals, so a missing position reads as 0
        /// rather than null.
        /// </summary>
        [CramField(36)]
        public decimal GpsLatitude { get; set; }

        [CramField(37)]
        public decimal GpsLongitude { get; set; }

        [CramField(38)]
        public string? Spare2 { get; set; }

        [CramField(39)]
        public string? Spare3 { get; set; }

        [CramField(40)]
        public string? Spare4 { get; set; }

        [CramField(41)]
        public string? Spare5 { get; set; }

        [CramField(42)]
        public string? Spare6 { get; set; }

        [CramField(43)]
        public string? Spare7 { get; set; }

        [CramField(44)]
        public string? Spare8 { get; set; }

        [CramField(45)]
        public string? Spare9 { get; set; }

        [CramField(46)]
        public string? SecondaryAddress { get; set; }

        /// <summary>
        /// TaxStatus and TaxNumber start as empty strings although declared nullable, so a new Name
        /// holds empty text there, not null.
        /// </summary>
        [CramField(47)]
        public string? TaxStatus { get; set; } = "";

        [CramField(48)]
        public string? TaxNumber { get; set; } = "";

        [CramField(49)]
        public DateTime? SalesTaxExpire { get; set; }

        /// <summary>
        /// Locations has no initializer and no CramField, so it stays null until assigned.
        /// </summary>
        public List<Location>? Locations { get; set; }
        #nullable restore
    }
}
