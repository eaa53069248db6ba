/*
 * Holds one settings record bound to table "t", with properties tagged at fields 0 to 88 and 100
 * to 142, and no property at numbers 89 to 99. Going by their names, the settings cover screen
 * control strings, key codes, device ports, user ids, line and corner characters, printer
 * assignments and color values. Unlike the cabinet models, no string property has an initializer,
 * so on a new instance every string is null and every long is 0. The class has no methods and does
 * no conversion or checking.
 */
namespace CalvaTra.DataModels.Configurations
{
    [CramTable("t")]
    public class TermConfig
    {
        /// <summary>
        /// Id is a string with no default, so code that reads an instance that was never filled has
        /// to allow for null here and in every other string property.
        /// </summary>
        [CramField(0)]
        public string Id { get; set; }
        [CramField(1)]
        public string Description { get; set; }
        /// <summary>
        /// AddLine through RestoreCursorPosition, and the key properties that follow, keep their
        /// values as plain strings, and the class neither escapes nor decodes them.
        /// </summary>
        [CramField(2)]
        public string AddLine { get; set; }
        [CramField(3)]
        public string DeleteLine { get; set; }
        [CramField(4)]
        public string NormalVideo { get; set; }
        [CramField(5)]
        public string ReverseVideo { get; set; }
        [CramField(6)]
        public string ClearScreen { get; set; }
        [CramField(7)]
        public string CursorBack { get; set; }
        [CramField(8)]
        public string CursorEnable { get; set; }
        [CramField(9)]
        public string CursorDisable { get; set; }
        [CramField(10)]
        public string ClearToEndOfLine { get; set; }
        [CramField(11)]
        public string SetCursorPosition { get; set; }
        [CramField(12)]
        public string SaveCursorPosition { get; set; }
        [CramField(13)]
        public string RestoreCursorPosition { get; set; }
        [CramField(14)]
        public string OpenCashDrawer { get; set; }
        [CramField(15)]
        public string Home { get; set; }
        [CramField(16)]
        public string Insert { get; set; }
        [CramField(17)]
        public string PageUp { get; set; }
        [CramField(18)]
        public string PageDown { get; set; }
        [CramField(19)]
        public string End { get; set; }
        [CramField(20)]
        public string UpArrow { get; set; }
        [CramField(21)]
        public string LeftArrow { get; set; }
        [CramField(22)]
        public string RightArrow { get; set; }
        [CramField(23)]
        public string DownArrow { get; set; }
        [CramField(24)]
        public string WasShiftUpArrow { get; set; }
        [CramField(25)]
        public string WasShiftLeftArrow { get; set; }
        [CramField(26)]
        public string Escape1 { get; set; }
        [CramField(27)]
        public string LeadIn { get; set; }
        [CramField(28)]
        public string Escape2 { get; set; }
        /// <summary>
        /// LinesOnScreen and DevicePort0 to DevicePort7 are longs at fields 29 to 37. There is one
        /// property per index rather than an array, so a ninth port would need a new property and a
        /// new field number.
        /// </summary>
        [CramField(29)]
        public long LinesOnScreen { get; set; }
        [CramField(30)]
        public long DevicePort0 { get; set; }
        [CramField(31)]
        public long DevicePort1 { get; set; }
        [CramField(32)]
        public long DevicePort2 { get; set; }
        [CramField(33)]
        public long DevicePort3 { get; set; }
        [CramField(34)]
        public long DevicePort4 { get; set; }
        [CramField(35)]
        public long DevicePort5 { get; set; }
        [CramField(36)]
        public long DevicePort6 { get; set; }
        [CramField(37)]
        public long DevicePort7 { get; set; }
        [CramField(38)]
        public string CashDrawerDevice { get; set; }
        [CramField(39)]
        public string StartScreen { get; set; }
        [CramField(40)]
        public long DefaultConsoleDevice { get; set; }
        [CramField(41)]
        public long ManifestScalesPort { get; set; }
        [CramField(42)]
        public string BarCoding { get; set; }
        [CramField(43)]
        public string SetAttribute { get; set; }
        [CramField(44)]
        public string ModemInitializationString { get; set; }
        [CramField(45)]
        public string POSPrinterDevice { get; set; }
        /// <summary>
        /// UserId0 to UserId7 at fields 46 to 53 follow the same one-property-per-index pattern as
        /// the device ports, but as strings.
        /// </summary>
        [CramField(46)]
        public string UserId0 { get; set; }
        [CramField(47)]
        public string UserId1 { get; set; }
        [CramField(48)]
        public string UserId2 { get; set; }
        [CramField(49)]
        public string UserId3 { get; set; }
        [CramField(50)]
        public string UserId4 { get; set; }
        [CramField(51)]
        public string UserId5 { get; set; }
        [CramField(52)]
        public string UserId6 { get; set; }
        [CramField(53)]
        public string UserId7 { get; set; }
        /// <summary>
        /// Colors0 opens a run of ten longs at fields 54 to 63, and the nine properties after it
        /// are named only by their field number.
        /// </summary>
        [CramField(54)]
        public long Colors0 { get; set; }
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
        /// <summary>
        /// Horizontal through LowerRight are six strings at fields 64 to 69, named for line and
        /// corner positions.
        /// </summary>
        [CramField(64)]
        public string Horizontal { get; set; }
        [CramField(65)]
        public string Vertical { get; set; }
        [CramField(66)]
        public string UpperLeft { get; set; }
        [CramField(67)]
        public string UpperRight { get; set; }
        [CramField(68)]
        public string LowerLeft { get; set; }
        [CramField(69)]
        public string LowerRight { get; set; }
        /// <summary>
        /// The printer and device settings from SalesOrderPrinter onward are strings, while nearby
        /// port settings such as RemoteSyncServerPort stay long, so check each property's type
        /// before assigning to it.
        /// </summary>
        [CramField(70)]
        public string SalesOrderPrinter { get; set; }
        [CramField(71)]
        public string ARInvoicePrinter { get; set; }
        [CramField(72)]
        public string APChecksPrinter { get; set; }
        [CramField(73)]
        public string GLChecksPrinter { get; set; }
        [CramField(74)]
        public string LabelPrinter { get; set; }
        [CramField(75)]
        public string EnvelopePrinter { get; set; }
        [CramField(76)]
        public string WindowsTerminal { get; set; }
        /// <summary>
        /// Custom77 to Custom80 have generic names tied to their field numbers, and nothing here
        /// gives them a fixed meaning.
        /// </summary>
        [CramField(77)]
        public string Custom77 { get; set; }
        [CramField(78)]
        public string Custom78 { get; set; }
        [CramField(79)]
        public string Custom79 { get; set; }
        [CramField(80)]
        public string Custom80 { get; set; }
        [CramField(81)]
        public string DefaultPrinter { get; set; }
        [CramField(82)]
        public string PhoneExt { get; set; }
        [CramField(83)]
        public string PoleDisplayPrinter { get; set; }
        [CramField(84)]
        public string GraphicsModeForImages { get; set; }
        [CramField(85)]
        public string PinpadPort { get; set; }
        [CramField(86)]
        public string AlternateBarCodeLeadIn { get; set; }
        [CramField(87)]
        public string TaskbarNameForClient { get; set; }
        /// <summary>
        /// RemoteSyncServerPort at field 88 is the last property before the jump to 100, so
        /// properties added at 89 to 99 would not collide with any number used here.
        /// </summary>
        [CramField(88)]
        public long RemoteSyncServerPort { get; set; }
        /// <summary>
        /// The color settings from ColorLabels to WinTermTempColorCode fill fields 100 to 120 as
        /// longs, and some gaps hold numbered names such as Field112 and Field116. The naming is
        /// uneven, with ColorsLabel1 and ColorsField1 beside ColorField5, so look these properties
        /// up by number.
        /// </summary>
        [CramField(100)]
        public long ColorLabels { get; set; }
        [CramField(101)]
        public long ColorData { get; set; }
        [CramField(102)]
        public long ColorCursor { get; set; }
        [CramField(103)]
        public long ColorMessageLine { get; set; }
        [CramField(104)]
        public long ColorErrorWindows { get; set; }
        [CramField(105)]
        public long ColorPopUpWindows { get; set; }
        [CramField(106)]
        public long ColorMouseButtons { get; set; }
        [CramField(107)]
        public long ColorRestrictedFields { get; set; }
        [CramField(108)]
        public long ColorLookupLine { get; set; }
        [CramField(109)]
        public long ColorTutor { get; set; }
        [CramField(110)]
        public long SpareColor { get; set; }
        [CramField(111)]
        public long ColorsLabel1 { get; set; }
        [CramField(112)]
        public long Field112 { get; set; }
        [CramField(113)]
        public long Field113 { get; set; }
        [CramField(114)]
        public long Field114 { get; set; }
        [CramField(115)]
        public long ColorsField1 { get; set; }
        [CramField(116)]
        public long Field116 { get; set; }
        [CramField(117)]
        public long Field117 { get; set; }
        [CramField(118)]
        public long Field118 { get; set; }
        [CramField(119)]
        public long ColorField5 { get; set; }
        [CramField(120)]
        public long WinTermTempColorCode { get; set; }
        /// <summary>
        /// HttpOrigin at field 121 switches back to strings, and Field122 to Field139 are eighteen
        /// string properties named only by number.
        /// </summary>
        [CramField(121)]
        public string HttpOrigin { get; set; }
        [CramField(122)]
        public string Field122 { get; set; }
        [CramField(123)]
        public string Field123 { get; set; }
        [CramField(124)]
        public string Field124 { get; set; }
        [CramField(125)]
        public string Field125 { get; set; }
        [CramField(126)]
        public string Field126 { get; set; }
        [CramField(127)]
        public string Field127 { get; set; }
        [CramField(128)]
        public string Field128 { get; set; }
        [CramField(129)]
        public string Field129 { get; set; }
        [CramField(130)]
        public string Field130 { get; set; }
        [CramField(131)]
        public string Field131 { get; set; }
        [CramField(132)]
        public string Field132 { get; set; }
        [CramField(133)]
        public string Field133 { get; set; }
        [CramField(134)]
        public string Field134 { get; set; }
        [CramField(135)]
        public string Field135 { get; set; }
        [CramField(136)]
        public string Field136 { get; set; }
        [CramField(137)]
        public string Field137 { get; set; }
        [CramField(138)]
        public string Field138 { get; set; }
        [CramField(139)]
        public string Field139 { get; set; }
        /// <summary>
        /// ShowWorkOrderListOnInvoice and ShowWorkOrderListOnWorkOrder are plain strings, not
        /// booleans, so whatever text the stored data uses decides what counts as on.
        /// </summary>
        [CramField(140)]
        public string ShowWorkOrderListOnInvoice { get; set; }
        [CramField(141)]
        public string ShowWorkOrderListOnWorkOrder { get; set; }
        /// <summary>
        /// POSRegisterId at field 142 is the highest field number in this class.
        /// </summary>
        [CramField(142)]
        public string POSRegisterId { get; set; }

    }
}
