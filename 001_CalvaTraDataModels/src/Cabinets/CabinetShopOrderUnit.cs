/*
 * Unit line of a cabinet shop order, with CramField indices 0–79 plus a detail type whose fields
 * carry on at 80–85, the same header-then-detail numbering Bill uses. The unit names its Item and,
 * at the last index 79, its Cabinet. Size, margins, scribes, stiles, partitions, rails, cutouts
 * and centerlines are stored as text, while the detail rows hold decimal width, length and
 * thickness. Strings start as string.Empty, and the two DateTime stamps start at
 * DateTime.MinValue.
 */
using System;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Cabinets
{
    [CramTable(Detail=typeof(CabinetShopOrderUnitDetail))]
    public class CabinetShopOrderUnit
    {
        /// <summary>
        /// Id is a string here, while the shop order and the detail rows use long ids.
        /// </summary>
        [CramField(0)] 
        public string Id { get; set; } = string.Empty;
        [CramField(1, ForeignTable = typeof(Item))] 
        public string ItemId { get; set; } = string.Empty;
        /// <summary>
        /// Quantity, Price, ChangePrice and Amount are independent settable decimals; this class
        /// computes no relation between them.
        /// </summary>
        [CramField(2)] 
        public decimal Quantity { get; set; }
        [CramField(3)] 
        public decimal Price { get; set; }
        [CramField(4)] 
        public decimal ChangePrice { get; set; }
        [CramField(5)] 
        public decimal Amount { get; set; }
        /// <summary>
        /// Premiums and FrontFramePremiums are text fields, not amounts.
        /// </summary>
        [CramField(6)] 
        public string Premiums { get; set; } = string.Empty;
        [CramField(7)] 
        public string FrontFramePremiums { get; set; } = string.Empty;
        [CramField(8)] 
        public string Description { get; set; } = string.Empty;
        [CramField(9)] 
        public string Note1 { get; set; } = string.Empty;
        [CramField(10)] 
        public string Note2 { get; set; } = string.Empty;
        [CramField(11)] 
        public string Note3 { get; set; } = string.Empty;
        /// <summary>
        /// Width, Height and Depth are strings, so they keep the entered text and must be parsed
        /// before any arithmetic; the detail rows store Width, Length and Thickness as decimals
        /// instead.
        /// </summary>
        [CramField(12)] 
        public string Width { get; set; } = string.Empty;
        [CramField(13)] 
        public string Height { get; set; } = string.Empty;
        [CramField(14)] 
        public string Depth { get; set; } = string.Empty;
        [CramField(15)] 
        public string LeftMargin { get; set; } = string.Empty;
        [CramField(16)] 
        public string RightMargin { get; set; } = string.Empty;
        [CramField(17)] 
        public string LeftScribe { get; set; } = string.Empty;
        [CramField(18)] 
        public string RightScribe { get; set; } = string.Empty;
        /// <summary>
        /// Stiles: left, right and up to three center stiles, each held as text.
        /// </summary>
        [CramField(19)] 
        public string LeftStile { get; set; } = string.Empty;
        [CramField(20)] 
        public string RightStile { get; set; } = string.Empty;
        [CramField(21)] 
        public string CenterStile1 { get; set; } = string.Empty;
        [CramField(22)] 
        public string CenterStile2 { get; set; } = string.Empty;
        [CramField(23)] 
        public string CenterStile3 { get; set; } = string.Empty;
        [CramField(24)] 
        public string LeftPartition { get; set; } = string.Empty;
        [CramField(25)] 
        public string RightPartition { get; set; } = string.Empty;
        /// <summary>
        /// Counts 26–29 cover doors, shallow drawers, hinges and shelves; deep drawers come later,
        /// at 60, outside this block.
        /// </summary>
        [CramField(26)] 
        public int Doors { get; set; }
        [CramField(27)] 
        public int ShallowDrawers { get; set; }
        [CramField(28)] 
        public int Hinges { get; set; }
        [CramField(29)]
        public int Shelves { get; set; }
        /// <summary>
        /// Hardware text for doors and shallow drawers; deep drawer hardware sits at 61, next to
        /// the DeepDrawers count.
        /// </summary>
        [CramField(30)] 
        public string DoorHardware { get; set; } = string.Empty;
        [CramField(31)] 
        public string ShallowDrawerHardware { get; set; } = string.Empty;
        [CramField(32)] 
        public string Hinging { get; set; } = string.Empty;
        [CramField(33)] 
        public string FinishedSides { get; set; } = string.Empty;
        [CramField(34)] 
        public string CutList { get; set; } = string.Empty;
        [CramField(35)] 
        public string AccessoryGroups { get; set; } = string.Empty;
        [CramField(36)] 
        public string TopMargin { get; set; } = string.Empty;
        [CramField(37)] 
        public string BottomMargin { get; set; } = string.Empty;
        [CramField(38)] 
        public string TopRail { get; set; } = string.Empty;
        [CramField(39)] 
        public string BottomRail { get; set; } = string.Empty;
        [CramField(40)] 
        public string CutoutWidth { get; set; } = string.Empty;
        [CramField(41)] 
        public string CutoutHeight { get; set; } = string.Empty;
        [CramField(42)] 
        public string OffFloor { get; set; } = string.Empty;
        /// <summary>
        /// CombineNextUnit is stored as text, not as a bool.
        /// </summary>
        [CramField(43)] 
        public string CombineNextUnit { get; set; } = string.Empty;
        [CramField(44)] 
        public string Centerline1 { get; set; } = string.Empty;
        [CramField(45)] 
        public string Centerline2 { get; set; } = string.Empty;
        [CramField(46)] 
        public string Field46 { get; set; } = string.Empty;
        [CramField(47)] 
        public string Field47 { get; set; } = string.Empty;
        /// <summary>
        /// Both stamps are non-nullable, so a unit never calculated or edited reads
        /// DateTime.MinValue rather than null.
        /// </summary>
        [CramField(48)] 
        public DateTime Calculated { get; set; }
        [CramField(49)] 
        public DateTime Edited { get; set; }
        [CramField(50)] 
        public string Note4 { get; set; } = string.Empty;
        [CramField(51)] 
        public string Note5 { get; set; } = string.Empty;
        /// <summary>
        /// Notes 52–59 come in pairs, each note followed by its links field: SpecialNote1 52 with
        /// SpecialNoteLinks1 53, through DoorNote2 58 with DoorNoteLinks2 59.
        /// </summary>
        [CramField(52)] 
        public string SpecialNote1 { get; set; } = string.Empty;
        [CramField(53)] 
        public string SpecialNoteLinks1 { get; set; } = string.Empty;
        [CramField(54)] 
        public string SpecialNote2 { get; set; } = string.Empty;
        [CramField(55)] 
        public string SpecialNoteLinks2 { get; set; } = string.Empty;
        [CramField(56)] 
        public string DoorNote1 { get; set; } = string.Empty;
        [CramField(57)] 
        public string DoorNoteLinks1 { get; set; } = string.Empty;
        [CramField(58)] 
        public string DoorNote2 { get; set; } = string.Empty;
        [CramField(59)] 
        public string DoorNoteLinks2 { get; set; } = string.Empty;
        [CramField(60)] 
        public int DeepDrawers { get; set; }
        /// <summary>
        /// The blank line does not detach the attribute; index 61 belongs to DeepDrawerHardware.
        /// </summary>
        [CramField(61)] 

        public string DeepDrawerHardware { get; set; } = string.Empty;
        /// <summary>
        /// Field62 through Field78 are text slots named by their index, each starting empty, that
        /// fill the sequence up to the Cabinet link at 79.
        /// </summary>
        [CramField(62)] 
        public string Field62 { get; set; } = string.Empty;
        [CramField(63)] 
        public string Field63 { get; set; } = string.Empty;
        [CramField(64)] 
        public string Field64 { get; set; } = string.Empty;
        [CramField(65)] 
        public string Field65 { get; set; } = string.Empty;
        [CramField(66)] 
        public string Field66 { get; set; } = string.Empty;
        [CramField(67)] 
        public string Field67 { get; set; } = string.Empty;
        [CramField(68)] 
        public string Field68 { get; set; } = string.Empty;
        [CramField(69)] 
        public string Field69 { get; set; } = string.Empty;
        [CramField(70)] 
        public string Field70 { get; set; } = string.Empty;
        [CramField(71)] 
        public string Field71 { get; set; } = string.Empty;
        [CramField(72)] 
        public string Field72 { get; set; } = string.Empty;
        [CramField(73)] 
        public string Field73 { get; set; } = string.Empty;
        [CramField(74)] 
        public string Field74 { get; set; } = string.Empty;
        [CramField(75)] 
        public string Field75 { get; set; } = string.Empty;
        [CramField(76)] 
        public string Field76 { get; set; } = string.Empty;
        [CramField(77)] 
        public string Field77 { get; set; } = string.Empty;
        [CramField(78)] 
        public string Field78 { get; set; } = string.Empty;
        /// <summary>
        /// Last header index. CabinetId refers to Cabinet, and the attribute still applies across
        /// the blank line.
        /// </summary>
        [CramField(79, ForeignTable = typeof(Cabinet))] 

        public string CabinetId { get; set; } = string.Empty;
    }
    /// <summary>
    /// Detail row of a unit: Id and LineNum carry no index, and the rest continue at 80, right
    /// after CabinetId at 79.
    /// </summary>
    public class CabinetShopOrderUnitDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
        /// <summary>
        /// Refers to Item, as the unit's own ItemId at 1 does.
        /// </summary>
        [CramField(80, ForeignTable = typeof(Item))] 
        public string ItemId { get; set; } = string.Empty;
        [CramField(81)] 
        public decimal Quantity { get; set; }
        /// <summary>
        /// Decimal sizes, unlike the unit's text Width at 12.
        /// </summary>
        [CramField(82)] 
        public decimal Width { get; set; }
        [CramField(83)] 
        public decimal Length { get; set; }
        [CramField(84)] 
        public decimal Thickness { get; set; }
        /// <summary>
        /// Last detail index, still attached across the blank line.
        /// </summary>
        [CramField(85)] 

        public string Field85 { get; set; } = string.Empty;
    }
}
