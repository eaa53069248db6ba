/*
 * Defines the serial number record under table key "<", with its posted counterpart under "!<". It
 * has a string Id and Location, two Decimal amounts, CostAmount and SellPrice, and generic string
 * fields that take their names from their own index. Every string starts null through null!, so
 * none has a value until it is assigned. The class has no methods; it only declares which index
 * each value is stored at.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("<")]
    public class SerialNumber
    {
        /// <summary>
        /// Non-nullable in type but null on construction, so it must be set before use.
        /// </summary>
        [CramField(0)]
        public String Id { get; set; } = null!;

        /// <summary>
        /// Index 1 holds Location, so there is no Field1.
        /// </summary>
        [CramField(1)]
        public String Location { get; set; } = null!;

        /// <summary>
        /// Each FieldN sits at CramField index N. For example, Field2 is at 2 and Field59 is at 59.
        /// </summary>
        [CramField(2)]
        public String Field2 { get; set; } = null!;

        [CramField(3)]
        public String Field3 { get; set; } = null!;

        [CramField(4)]
        public String Field4 { get; set; } = null!;

        /// <summary>
        /// CostAmount and SellPrice take indexes 5 and 6, so there is no Field5 or Field6. Being
        /// Decimal, they read 0 when unset rather than null.
        /// </summary>
        [CramField(5)]
        public Decimal CostAmount { get; set; }

        [CramField(6)]
        public Decimal SellPrice { get; set; }

        /// <summary>
        /// The FieldN run starts again at Field7 after the two amounts and goes on without a break.
        /// </summary>
        [CramField(7)]
        public String Field7 { get; set; } = null!;

        [CramField(8)]
        public String Field8 { get; set; } = null!;

        [CramField(9)]
        public String Field9 { get; set; } = null!;

        [CramField(10)]
        public String Field10 { get; set; } = null!;

        [CramField(11)]
        public String Field11 { get; set; } = null!;

        [CramField(12)]
        public String Field12 { get; set; } = null!;

        [CramField(13)]
        public String Field13 { get; set; } = null!;

        [CramField(14)]
        public String Field14 { get; set; } = null!;

        [CramField(15)]
        public String Field15 { get; set; } = null!;

        [CramField(16)]
        public String Field16 { get; set; } = null!;

        [CramField(17)]
        public String Field17 { get; set; } = null!;

        [CramField(18)]
        public String Field18 { get; set; } = null!;

        [CramField(19)]
        public String Field19 { get; set; } = null!;

        [CramField(20)]
        public String Field20 { get; set; } = null!;

        [CramField(21)]
        public String Field21 { get; set; } = null!;

        [CramField(22)]
        public String Field22 { get; set; } = null!;

        [CramField(23)]
        public String Field23 { get; set; } = null!;

        [CramField(24)]
        public String Field24 { get; set; } = null!;

        [CramField(25)]
        public String Field25 { get; set; } = null!;

        [CramField(26)]
        public String Field26 { get; set; } = null!;

        [CramField(27)]
        public String Field27 { get; set; } = null!;

        [CramField(28)]
        public String Field28 { get; set; } = null!;

        [CramField(29)]
        public String Field29 { get; set; } = null!;

        [CramField(30)]
        public String Field30 { get; set; } = null!;

        [CramField(31)]
        public String Field31 { get; set; } = null!;

        [CramField(32)]
        public String Field32 { get; set; } = null!;

        [CramField(33)]
        public String Field33 { get; set; } = null!;

        [CramField(34)]
        public String Field34 { get; set; } = null!;

        /// <summary>
        /// Adding a named field in the middle of this run would clash with the FieldN at that index
        /// unless that field is renamed instead.
        /// </summary>
        [CramField(35)]
        public String Field35 { get; set; } = null!;

        [CramField(36)]
        public String Field36 { get; set; } = null!;

        [CramField(37)]
        public String Field37 { get; set; } = null!;

        [CramField(38)]
        public String Field38 { get; set; } = null!;

        [CramField(39)]
        public String Field39 { get; set; } = null!;

        [CramField(40)]
        public String Field40 { get; set; } = null!;

        [CramField(41)]
        public String Field41 { get; set; } = null!;

        [CramField(42)]
        public String Field42 { get; set; } = null!;

        [CramField(43)]
        public String Field43 { get; set; } = null!;

        [CramField(44)]
        public String Field44 { get; set; } = null!;

        [CramField(45)]
        public String Field45 { get; set; } = null!;

        [CramField(46)]
        public String Field46 { get; set; } = null!;

        [CramField(47)]
        public String Field47 { get; set; } = null!;

        [CramField(48)]
        public String Field48 { get; set; } = null!;

        [CramField(49)]
        public String Field49 { get; set; } = null!;

        [CramField(50)]
        public String Field50 { get; set; } = null!;

        [CramField(51)]
        public String Field51 { get; set; } = null!;

        [CramField(52)]
        public String Field52 { get; set; } = null!;

        [CramField(53)]
        public String Field53 { get; set; } = null!;

        [CramField(54)]
        public String Field54 { get; set; } = null!;

        [CramField(55)]
        public String Field55 { get; set; } = null!;

        [CramField(56)]
        public String Field56 { get; set; } = null!;

        [CramField(57)]
        public String Field57 { get; set; } = null!;

        [CramField(58)]
        public String Field58 { get; set; } = null!;

        /// <summary>
        /// Field59 is the last index, 59, so a new field would start at 60.
        /// </summary>
        [CramField(59)]
        public String Field59 { get; set; } = null!;
    }
}
