/*
 * Declares the Cabinet record model, which the CramTable attribute binds to the table named "lc",
 * and tags each of its 72 properties with one CramField number from 0 to 71, with none skipped or
 * repeated. The class holds values only: it has no methods and does no parsing or checking. Every
 * string property starts as string.Empty, so a new instance never holds null text. The int and
 * decimal properties start at zero.
 */
namespace CalvaTra.DataModels.Cabinets
{
    /// <summary>
    /// The mapping is given by this string and the CramField numbers, and renaming a property
    /// changes neither value.
    /// </summary>
    [CramTable("lc")]
    public class Cabinet
    {
        [CramField(0)]
        public string Id { get; set; } = string.Empty;
        /// <summary>
        /// Width limits, price lists, heights and depths are kept as strings, so any numeric
        /// meaning has to be parsed from the text. Nothing here checks that MinimumWidth is below
        /// MaximumWidth.
        /// </summary>
        [CramField(1)]
        public string MinimumWidth { get; set; } = string.Empty;
        [CramField(2)]
        public string MaximumWidth { get; set; } = string.Empty;
        [CramField(3)]
        public string WidthPrices1 { get; set; } = string.Empty;
        [CramField(4)]
        public string WidthPrices2 { get; set; } = string.Empty;
        [CramField(5)]
        public string Heights { get; set; } = string.Empty;
        [CramField(6)]
        public string Depths { get; set; } = string.Empty;
        /// <summary>
        /// The four charge percentages are decimal rather than text, and they read as 0 when no
        /// value has been set.
        /// </summary>
        [CramField(7)]
        public decimal OverHeightChargePercent { get; set; }
        [CramField(8)]
        public decimal UnderHeightChargePercent { get; set; }
        [CramField(9)]
        public decimal OverDepthChargePercent { get; set; }
        [CramField(10)]
        public decimal UnderDepthChargePercent { get; set; }
        [CramField(11)]
        public string Premiums { get; set; } = string.Empty;
        [CramField(12)]
        public string FrontFramePremiums { get; set; } = string.Empty;
        [CramField(13)]
        public string Description { get; set; } = string.Empty;
        [CramField(14)]
        public string Note1 { get; set; } = string.Empty;
        [CramField(15)]
        public string Note2 { get; set; } = string.Empty;
        [CramField(16)]
        public string Note3 { get; set; } = string.Empty;
        [CramField(17)]
        public string Width { get; set; } = string.Empty;
        [CramField(18)]
        public string Height { get; set; } = string.Empty;
        [CramField(19)]
        public string Depth { get; set; } = string.Empty;
        [CramField(20)]
        public string LeftMargin { get; set; } = string.Empty;
        [CramField(21)]
        public string RightMargin { get; set; } = string.Empty;
        [CramField(22)]
        public string LeftScribe { get; set; } = string.Empty;
        [CramField(23)]
        public string RightScribe { get; set; } = string.Empty;
        [CramField(24)]
        public string LeftStile { get; set; } = string.Empty;
        [CramField(25)]
        public string RightStile { get; set; } = string.Empty;
        [CramField(26)]
        public string CenterStile1 { get; set; } = string.Empty;
        [CramField(27)]
        public string CenterStile2 { get; set; } = string.Empty;
        [CramField(28)]
        public string CenterStile3 { get; set; } = string.Empty;
        [CramField(29)]
        public string LeftPartition { get; set; } = string.Empty;
        [CramField(30)]
        public string RightPartition { get; set; } = string.Empty;
        /// <summary>
        /// Doors, ShallowDrawers, Hinges and Shelves are int counts that default to 0. Their
        /// hardware and hinging strings follow at fields 35 to 37, while the deep-drawer pair
        /// DeepDrawers and DeepDrawerHardware sits apart at fields 70 and 71.
        /// </summary>
        [CramField(31)]
        public int Doors { get; set; }
        [CramField(32)]
        public int ShallowDrawers { get; set; }
        [CramField(33)]
        public int Hinges { get; set; }
        [CramField(34)]
        public int Shelves { get; set; }
        [CramField(35)]
        public string DoorHardware { get; set; } = string.Empty;
        [CramField(36)]
        public string ShallowDrawerHardware { get; set; } = string.Empty;
        [CramField(37)]
        public string Hinging { get; set; } = string.Empty;
        [CramField(38)]
        public string FinishedSides { get; set; } = string.Empty;
        [CramField(39)]
        public string CutList { get; set; } = string.Empty;
        [CramField(40)]
        public string AccessoryGroups { get; set; } = string.Empty;
        [CramField(41)]
        public string TopMargin { get; set; } = string.Empty;
        [CramField(42)]
        public string BottomMargin { get; set; } = string.Empty;
        [CramField(43)]
        public string TopRail { get; set; } = string.Empty;
        [CramField(44)]
        public string BottomRail { get; set; } = string.Empty;
        [CramField(45)]
        public string CutoutWidth { get; set; } = string.Empty;
        [CramField(46)]
        public string CutoutHeight { get; set; } = string.Empty;
        [CramField(47)]
        public string OffFloor { get; set; } = string.Empty;
        /// <summary>
        /// Field48, Field51, Field52 and Field55 through Field59 have no descriptive name, so their
        /// field number is the only identifier this class gives them.
        /// </summary>
        [CramField(48)]
        public string Field48 { get; set; } = string.Empty;
        [CramField(49)]
        public string Centerline1 { get; set; } = string.Empty;
        [CramField(50)]
        public string Centerline2 { get; set; } = string.Empty;
        [CramField(51)]
        public string Field51 { get; set; } = string.Empty;
        [CramField(52)]
        public string Field52 { get; set; } = string.Empty;
        [CramField(53)]
        public string ProposedPrices1 { get; set; } = string.Empty;
        [CramField(54)]
        public string ProposedPrices2 { get; set; } = string.Empty;
        [CramField(55)]
        public string Field55 { get; set; } = string.Empty;
        [CramField(56)]
        public string Field56 { get; set; } = string.Empty;
        [CramField(57)]
        public string Field57 { get; set; } = string.Empty;
        [CramField(58)]
        public string Field58 { get; set; } = string.Empty;
        [CramField(59)]
        public string Field59 { get; set; } = string.Empty;
        /// <summary>
        /// Note4 and Note5 continue the Note1 to Note3 series from fields 14 to 16, but they sit at
        /// fields 60 and 61, so the notes are not contiguous.
        /// </summary>
        [CramField(60)]
        public string Note4 { get; set; } = string.Empty;
        [CramField(61)]
        public string Note5 { get; set; } = string.Empty;
        /// <summary>
        /// Each SpecialNote and DoorNote property is followed directly by its matching Links
        /// property at the next number, which forms four note and link pairs across fields 62 to
        /// 69.
        /// </summary>
        [CramField(62)]
        public string SpecialNote1 { get; set; } = string.Empty;
        [CramField(63)]
        public string SpecialNoteLinks1 { get; set; } = string.Empty;
        [CramField(64)]
        public string SpecialNote2 { get; set; } = string.Empty;
        [CramField(65)]
        public string SpecialNoteLinks2 { get; set; } = string.Empty;
        [CramField(66)]
        public string DoorNote1 { get; set; } = string.Empty;
        [CramField(67)]
        public string DoorNoteLinks1 { get; set; } = string.Empty;
        [CramField(68)]
        public string DoorNote2 { get; set; } = string.Empty;
        [CramField(69)]
        public string DoorNoteLinks2 { get; set; } = string.Empty;
        /// <summary>
        /// DeepDrawers is an int like the other counts, so a value that is never set reads as 0,
        /// not as an empty string.
        /// </summary>
        [CramField(70)]
        public int DeepDrawers { get; set; }
        [CramField(71)]
        public string DeepDrawerHardware { get; set; } = string.Empty;
    }
}
