/*
 * Zip code row mapped to table "Z", keyed by a String Id and holding city, state, country, county,
 * area and tax status.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// Zipcodes Table
    /// </summary>
    [CramTable("Z")]
    public class ZipCode
    {
        /// <summary>
        /// SystemSetup names this type as the ForeignTable of its String ZipCodeId.
        /// </summary>
        [CramField(0)]
        public String Id { get; set; }

        [CramField(1)]
        public String City { get; set; }

        [CramField(2)]
        public String State { get; set; }

        [CramField(3)]
        public String Country { get; set; }

        [CramField(4)]
        public String GeographicalArea { get; set; }

        [CramField(5)]
        public String GroupEnd { get; set; }

        [CramField(6)]
        public String County { get; set; }

        [CramField(7)]
        public String Spare7 { get; set; }

        [CramField(8)]
        public String TaxStatus { get; set; }

    }
}
