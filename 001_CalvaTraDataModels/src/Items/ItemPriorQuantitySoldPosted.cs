/*
 * Holds posted monthly quantities under table key "!1". These are a Date, a month-to-date quantity
 * and thirty-six month-back buckets from Months1Prior to Months36Prior. Id is nullable and
 * untagged, as in the other posted classes. The class has no methods, so it does not shift values
 * between buckets.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("!1")]
    public class ItemPriorQuantitySoldPosted
    {
        /// <summary>
        /// Untagged and nullable; no ForeignTable links it to the "1" record.
        /// </summary>
        public String? Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        /// <summary>
        /// MtdQuantity sits at index 1, and each MonthsNPrior field sits at index N plus 1.
        /// </summary>
        [CramField(1)]
        public Decimal MtdQuantity { get; set; }

        [CramField(2)]
        public Decimal Months1Prior { get; set; }

        [CramField(3)]
        public Decimal Months2Prior { get; set; }

        [CramField(4)]
        public Decimal Months3Prior { get; set; }

        [CramField(5)]
        public Decimal Months4Prior { get; set; }

        [CramField(6)]
        public Decimal Months5Prior { get; set; }

        [CramField(7)]
        public Decimal Months6Prior { get; set; }

        [CramField(8)]
        public Decimal Months7Prior { get; set; }

        [CramField(9)]
        public Decimal Months8Prior { get; set; }

        [CramField(10)]
        public Decimal Months9Prior { get; set; }

        [CramField(11)]
        public Decimal Months10Prior { get; set; }

        [CramField(12)]
        public Decimal Months11Prior { get; set; }

        /// <summary>
        /// Following that rule, Months12Prior is at 12 + 1 = 13, and Months24Prior at 25.
        /// </summary>
        [CramField(13)]
        public Decimal Months12Prior { get; set; }

        [CramField(14)]
        public Decimal Months13Prior { get; set; }

        [CramField(15)]
        public Decimal Months14Prior { get; set; }

        [CramField(16)]
        public Decimal Months15Prior { get; set; }

        [CramField(17)]
        public Decimal Months16Prior { get; set; }

        [CramField(18)]
        public Decimal Months17Prior { get; set; }

        [CramField(19)]
        public Decimal Months18Prior { get; set; }

        [CramField(20)]
        public Decimal Months19Prior { get; set; }

        [CramField(21)]
        public Decimal Months20Prior { get; set; }

        [CramField(22)]
        public Decimal Months21Prior { get; set; }

        [CramField(23)]
        public Decimal Months22Prior { get; set; }

        [CramField(24)]
        public Decimal Months23Prior { get; set; }

        [CramField(25)]
        public Decimal Months24Prior { get; set; }

        [CramField(26)]
        public Decimal Months25Prior { get; set; }

        [CramField(27)]
        public Decimal Months26Prior { get; set; }

        [CramField(28)]
        public Decimal Months27Prior { get; set; }

        [CramField(29)]
        public Decimal Months28Prior { get; set; }

        [CramField(30)]
        public Decimal Months29Prior { get; set; }

        [CramField(31)]
        public Decimal Months30Prior { get; set; }

        [CramField(32)]
        public Decimal Months31Prior { get; set; }

        [CramField(33)]
        public Decimal Months32Prior { get; set; }

        [CramField(34)]
        public Decimal Months33Prior { get; set; }

        [CramField(35)]
        public Decimal Months34Prior { get; set; }

        [CramField(36)]
        public Decimal Months35Prior { get; set; }

        /// <summary>
        /// Months36Prior is the last bucket, at index 37. Adding Months37Prior would place it at
        /// 38.
        /// </summary>
        [CramField(37)]
        public Decimal Months36Prior { get; set; }
    }
}
