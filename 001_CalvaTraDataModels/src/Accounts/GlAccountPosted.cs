/*
 * Models the posted-amounts record mapped to Cram table "!G" as 73 positional fields, numbered 0
 * to 72. The layout runs in fixed blocks. A post date sits at 0 and 31 decimal amounts at 1 to 31:
 * the month-to-date figure, 28 prior months, then two prior-period totals. Eight string pointers
 * follow at 32 to 39 and 33 long values at 40 to 72. Each value's place comes from its explicit
 * index, so changing or reusing an index would move it or make two properties collide in that
 * layout.
 */
using System;

namespace CalvaTra.DataModels.Accounts
{
    [CramTable("!G")]
    public class GlAccountPosted
    {
        /// <summary>
        /// Id is the only property here without a CramField position, which is why numbering starts
        /// at 0 with PostDate rather than with Id as in GlAccount.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Nullable, so a record with no post date holds null rather than DateTime.MinValue.
        /// </summary>
        [CramField(0)]
        public DateTime? PostDate { get; set; }

        [CramField(1)]
        public decimal MtdTotal { get; set; }

        /// <summary>
        /// Each PriorMonthN sits at index N + 1: PriorMonth1 at 2, PriorMonth12 at 13 and
        /// PriorMonth28 at 29. This keeps the block contiguous up to PriorYtd at 30.
        /// </summary>
        [CramField(2)]
        public decimal PriorMonth1 { get; set; }

        [CramField(3)]
        public decimal PriorMonth2 { get; set; }

        [CramField(4)]
        public decimal PriorMonth3 { get; set; }

        [CramField(5)]
        public decimal PriorMonth4 { get; set; }

        [CramField(6)]
        public decimal PriorMonth5 { get; set; }

        [CramField(7)]
        public decimal PriorMonth6 { get; set; }

        [CramField(8)]
        public decimal PriorMonth7 { get; set; }

        [CramField(9)]
        public decimal PriorMonth8 { get; set; }

        [CramField(10)]
        public decimal PriorMonth9 { get; set; }

        [CramField(11)]
        public decimal PriorMonth10 { get; set; }

        [CramField(12)]
        public decimal PriorMonth11 { get; set; }

        [CramField(13)]
        public decimal PriorMonth12 { get; set; }

        [CramField(14)]
        public decimal PriorMonth13 { get; set; }

        [CramField(15)]
        public decimal PriorMonth14 { get; set; }

        [CramField(16)]
        public decimal PriorMonth15 { get; set; }

        [CramField(17)]
        public decimal PriorMonth16 { get; set; }

        [CramField(18)]
        public decimal PriorMonth17 { get; set; }

        [CramField(19)]
        public decimal PriorMonth18 { get; set; }

        [CramField(20)]
        public decimal PriorMonth19 { get; set; }

        [CramField(21)]
        public decimal PriorMonth20 { get; set; }

        [CramField(22)]
        public decimal PriorMonth21 { get; set; }

        [CramField(23)]
        public decimal PriorMonth22 { get; set; }

        [CramField(24)]
        public decimal PriorMonth23 { get; set; }

        [CramField(25)]
        public decimal PriorMonth24 { get; set; }

        [CramField(26)]
        public decimal PriorMonth25 { get; set; }

        [CramField(27)]
        public decimal PriorMonth26 { get; set; }

        [CramField(28)]
        public decimal PriorMonth27 { get; set; }

        [CramField(29)]
        public decimal PriorMonth28 { get; set; }

        /// <summary>
        /// PriorYtd and Prior2Year close the decimal block. Decimals default to 0, so an amount
        /// that was never set reads as zero, not null.
        /// </summary>
        [CramField(30)]
        public decimal PriorYtd { get; set; }

        [CramField(31)]
        public decimal Prior2Year { get; set; }

        /// <summary>
        /// The Ptr values are held as strings, eight in a row from ComputerEntryPtr at 32 to
        /// AccountDepartmentPtr at 39.
        /// </summary>
        [CramField(32)]
        public string ComputerEntryPtr { get; set; }

        [CramField(33)]
        public string AdjustmentEntryPtr { get; set; }

        [CramField(34)]
        public string CheckBook1Ptr { get; set; }

        [CramField(35)]
        public string CheckBook2Ptr { get; set; }

        [CramField(36)]
        public string CheckBook3Ptr { get; set; }

        [CramField(37)]
        public string CheckBook4Ptr { get; set; }

        [CramField(38)]
        public string CheckBook5Ptr { get; set; }

        [CramField(39)]
        public string AccountDepartmentPtr { get; set; }

        /// <summary>
        /// From 40 to 72 every field is a long. Most are named only by their index, so Field40 is
        /// index 40, with Quantity at 42 the one named exception.
        /// </summary>
        [CramField(40)]
        public long Field40 { get; set; }

        [CramField(41)]
        public long Field41 { get; set; }

        [CramField(42)]
        public long Quantity { get; set; }

        [CramField(43)]
        public long Field43 { get; set; }

        [CramField(44)]
        public long Field44 { get; set; }

        [CramField(45)]
        public long Field45 { get; set; }

        [CramField(46)]
        public long Field46 { get; set; }

        [CramField(47)]
        public long Field47 { get; set; }

        [CramField(48)]
        public long Field48 { get; set; }

        [CramField(49)]
        public long Field49 { get; set; }

        [CramField(50)]
        public long Field50 { get; set; }

        [CramField(51)]
        public long Field51 { get; set; }

        [CramField(52)]
        public long Field52 { get; set; }

        [CramField(53)]
        public long Field53 { get; set; }

        [CramField(54)]
        public long Field54 { get; set; }

        [CramField(55)]
        public long Field55 { get; set; }

        [CramField(56)]
        public long Field56 { get; set; }

        [CramField(57)]
        public long Field57 { get; set; }

        [CramField(58)]
        public long Field58 { get; set; }

        [CramField(59)]
        public long Field59 { get; set; }

        [CramField(60)]
        public long Field60 { get; set; }

        [CramField(61)]
        public long Field61 { get; set; }

        [CramField(62)]
        public long Field62 { get; set; }

        [CramField(63)]
        public long Field63 { get; set; }

        [CramField(64)]
        public long Field64 { get; set; }

        [CramField(65)]
        public long Field65 { get; set; }

        [CramField(66)]
        public long Field66 { get; set; }

        [CramField(67)]
        public long Field67 { get; set; }

        [CramField(68)]
        public long Field68 { get; set; }

        [CramField(69)]
        public long Field69 { get; set; }

        [CramField(70)]
        public long Field70 { get; set; }

        [CramField(71)]
        public long Field71 { get; set; }

        [CramField(72)]
        public long Field72 { get; set; }
    }
}
