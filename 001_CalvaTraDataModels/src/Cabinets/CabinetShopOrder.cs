/*
 * Header of a cabinet shop order: one flat record whose 160 properties carry CramField indices 0
 * through 159 with no gaps. The fields come in mirrored halves. Selections and counts at 20–49 are
 * matched by percents and amounts exactly 30 indices later, at 50–79. Door, drawer and finish
 * options at 80–119 are matched 40 later, at 120–159. Every string property starts as
 * string.Empty, so a new order never holds null text, while the two DateTime fields start at
 * DateTime.MinValue.
 */
using System;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Cabinets
{
    /// <summary>
    /// CramTable takes no arguments here, so unlike Bill it passes neither a table string nor a
    /// Detail type.
    /// </summary>
    [CramTable]
    public class CabinetShopOrder
    {
        [CramField(0)] 
        public long Id { get; set; }
        /// <summary>
        /// Links this shop order to a CabinetOrder by long id; CustomerId below links a Customer by
        /// string id.
        /// </summary>
        [CramField(1, ForeignTable = typeof(CabinetOrder))] 
        public long CabinetOrderId { get; set; }
        /// <summary>
        /// Non-nullable, so an order whose date was never set reads DateTime.MinValue rather than
        /// null, unlike the nullable dates on Bill.
        /// </summary>
        [CramField(2)] 
        public DateTime Date { get; set; }
        [CramField(3, ForeignTable = typeof(Customer))] 
        public string CustomerId { get; set; } = string.Empty;
        /// <summary>
        /// Note1 and Note2 are followed by four ship-to lines, and Note3 sits further on at 13, so
        /// the note fields are not contiguous.
        /// </summary>
        [CramField(4)] 
        public string Note1 { get; set; } = string.Empty;
        [CramField(5)] 
        public string Note2 { get; set; } = string.Empty;
        [CramField(6)] 
        public string ShipTo1 { get; set; } = string.Empty;
        [CramField(7)] 
        public string ShipTo2 { get; set; } = string.Empty;
        [CramField(8)] 
        public string ShipTo3 { get; set; } = string.Empty;
        [CramField(9)] 
        public string ShipTo4 { get; set; } = string.Empty;
        [CramField(10)] 
        public string DoorCode { get; set; } = string.Empty;
        [CramField(11)] 
        public string CustomerPONumber { get; set; } = string.Empty;
        [CramField(12)] 
        public string JobName { get; set; } = string.Empty;
        [CramField(13)] 
        public string Note3 { get; set; } = string.Empty;
        [CramField(14)] 
        public string RoomName { get; set; } = string.Empty;
        /// <summary>
        /// Field15 and Field16 are named only by their index; like the other text fields, they
        /// start empty.
        /// </summary>
        [CramField(15)] 
        public string Field15 { get; set; } = string.Empty;
        [CramField(16)] 
        public string Field16 { get; set; } = string.Empty;
        /// <summary>
        /// Three order-wide charges sit before the selection block: a material surcharge percent, a
        /// flat delivery amount and a cabinetry discount percent. Their indices, 17–19, lie outside
        /// the +30 pairing used from 20 on.
        /// </summary>
        [CramField(17)] 
        public decimal MaterialSurchargePercent { get; set; }
        [CramField(18)] 
        public decimal DeliveryChargeAmount { get; set; }
        [CramField(19)] 
        public decimal CabinetryDiscountPercent { get; set; }
        /// <summary>
        /// Start of the option selections, 20–40. Each one's percent or amount lives at its index
        /// plus 30: CabinetStyle 20 pairs with CabinetStylePercent 50, and WoodSpecies 25 with
        /// WoodSpeciesPercent 55.
        /// </summary>
        [CramField(20)] 
        public string CabinetStyle { get; set; } = string.Empty;
        [CramField(21)] 
        public string InteriorMaterial { get; set; } = string.Empty;
        [CramField(22)] 
        public string FrontFrameThickness { get; set; } = string.Empty;
        /// <summary>
        /// Field23 and Field24 hold their slots in the sequence and have matching decimal slots
        /// Field53 and Field54.
        /// </summary>
        [CramField(23)] 
        public string Field23 { get; set; } = string.Empty;
        [CramField(24)] 
        public string Field24 { get; set; } = string.Empty;
        [CramField(25)] 
        public string WoodSpecies { get; set; } = string.Empty;
        [CramField(26)] 
        public string StainColor { get; set; } = string.Empty;
        [CramField(27)] 
        public string PaintColor { get; set; } = string.Empty;
        [CramField(28)] 
        public string GlazeColor { get; set; } = string.Empty;
        /// <summary>
        /// MiscListItem1 pairs with MiscListItemAmount1 at 59. The misc list items are split: items
        /// 2 and 3 sit at 36–37, with their amounts at 66–67.
        /// </summary>
        [CramField(29)] 
        public string MiscListItem1 { get; set; } = string.Empty;
        [CramField(30)] 
        public string CatchType { get; set; } = string.Empty;
        [CramField(31)] 
        public string HingeType { get; set; } = string.Empty;
        [CramField(32)] 
        public string Laminate { get; set; } = string.Empty;
        /// <summary>
        /// DeliveryDate also starts at DateTime.MinValue. By the +30 offset its slot 63 is
        /// DeliveryChargePercent, the one pair whose names do not match; the flat delivery charge
        /// is DeliveryChargeAmount at 18.
        /// </summary>
        [CramField(33)] 
        public DateTime DeliveryDate { get; set; }
        /// <summary>
        /// Installer pairs with InstallationAmount at 64, and CounterTops with CounterTopsAmount at
        /// 65.
        /// </summary>
        [CramField(34)] 
        public string Installer { get; set; } = string.Empty;
        [CramField(35)] 
        public string CounterTops { get; set; } = string.Empty;
        [CramField(36)] 
        public string MiscListItem2 { get; set; } = string.Empty;
        [CramField(37)] 
        public string MiscListItem3 { get; set; } = string.Empty;
        /// <summary>
        /// Net items 1–3 at 38–40 pair with MiscNetItemAmount1–3 at 68–70.
        /// </summary>
        [CramField(38)] 
        public string MiscNetItem1 { get; set; } = string.Empty;
        [CramField(39)] 
        public string MiscNetItem2 { get; set; } = string.Empty;
        [CramField(40)] 
        public string MiscNetItem3 { get; set; } = string.Empty;
        /// <summary>
        /// Integer counts 41–49 follow a fixed order: doors, shallow drawers, hinges, knobs, pulls,
        /// backplates, oversize doors, deep drawers, catches. The AmountPer fields at 71–79 and the
        /// counts on CabinetShopOrderPosted (1–9) use the same order, so AmountPerHinge at 73 sits
        /// 30 past ChangeCountHinges at 43.
        /// </summary>
        [CramField(41)] 
        public int ChangeCountDoors { get; set; }
        [CramField(42)] 
        public int ChangeCountShallowDrawers { get; set; }
        [CramField(43)] 
        public int ChangeCountHinges { get; set; }
        [CramField(44)] 
        public int ChangeCountKnobs { get; set; }
        [CramField(45)] 
        public int ChangeCountPulls { get; set; }
        [CramField(46)] 
        public int ChangeCountBackplates { get; set; }
        [CramField(47)] 
        public int ChangeCountOversizeDoors { get; set; }
        [CramField(48)] 
        public int ChangeCountDeepDrawers { get; set; }
        [CramField(49)] 
        public int ChangeCountCatches { get; set; }
        /// <summary>
        /// First of the values matched to selections: the index minus 30 gives the selection it
        /// belongs to, so InteriorMaterialPercent 51 belongs to InteriorMaterial 21.
        /// </summary>
        [CramField(50)] 
        public decimal CabinetStylePercent { get; set; }
        [CramField(51)] 
        public decimal InteriorMaterialPercent { get; set; }
        [CramField(52)] 
        public decimal FrontFrameThicknessPercent { get; set; }
        [CramField(53)] 
        public decimal Field53 { get; set; }
        [CramField(54)] 
        public decimal Field54 { get; set; }
        [CramField(55)] 
        public decimal WoodSpeciesPercent { get; set; }
        [CramField(56)] 
        public decimal StainColorPercent { get; set; }
        [CramField(57)] 
        public decimal PaintColorPercent { get; set; }
        [CramField(58)] 
        public decimal GlazeColorPercent { get; set; }
        [CramField(59)] 
        public decimal MiscListItemAmount1 { get; set; }
        [CramField(60)] 
        public decimal CatchTypeAmount { get; set; }
        [CramField(61)] 
        public decimal HingeTypeAmount { get; set; }
        [CramField(62)] 
        public decimal LaminatePercent { get; set; }
        [CramField(63)] 
        public decimal DeliveryChargePercent { get; set; }
        [CramField(64)] 
        public decimal InstallationAmount { get; set; }
        [CramField(65)] 
        public decimal CounterTopsAmount { get; set; }
        [CramField(66)] 
        public decimal MiscListItemAmount2 { get; set; }
        [CramField(67)] 
        public decimal MiscListItemAmount3 { get; set; }
        [CramField(68)] 
        public decimal MiscNetItemAmount1 { get; set; }
        [CramField(69)] 
        public decimal MiscNetItemAmount2 { get; set; }
        [CramField(70)] 
        public decimal MiscNetItemAmount3 { get; set; }
        /// <summary>
        /// AmountPerDoor 71 matches ChangeCountDoors 41, and the run ends with AmountPerCatch 79
        /// against ChangeCountCatches 49.
        /// </summary>
        [CramField(71)] 
        public decimal AmountPerDoor { get; set; }
        [CramField(72)] 
        public decimal AmountPerShallowDrawer { get; set; }
        [CramField(73)] 
        public decimal AmountPerHinge { get; set; }
        [CramField(74)] 
        public decimal AmountPerKnob { get; set; }
        [CramField(75)] 
        public decimal AmountPerPull { get; set; }
        [CramField(76)] 
        public decimal AmountPerBackplate { get; set; }
        [CramField(77)] 
        public decimal AmountPerOversizeDoor { get; set; }
        [CramField(78)] 
        public decimal AmountPerDeepDrawer { get; set; }
        [CramField(79)] 
        public decimal AmountPerCatch { get; set; }
        /// <summary>
        /// Door options take 80–89. Shallow drawer options (90–99) and deep drawer options
        /// (100–109) repeat the same ten-field order, so one option sits 10 indices apart between
        /// groups: DoorEdge 86, ShallowDrawerEdge 96, DeepDrawerEdge 106. Instructions2 comes first
        /// in each group and Instructions1 fourth.
        /// </summary>
        [CramField(80)] 
        public string DoorInstructions2 { get; set; } = string.Empty;
        [CramField(81)] 
        public string DoorThickness { get; set; } = string.Empty;
        [CramField(82)] 
        public string DoorFramingBead { get; set; } = string.Empty;
        [CramField(83)] 
        public string DoorInstructions1 { get; set; } = string.Empty;
        [CramField(84)] 
        public string DoorType { get; set; } = string.Empty;
        [CramField(85)] 
        public string DoorStyle { get; set; } = string.Empty;
        [CramField(86)] 
        public string DoorEdge { get; set; } = string.Empty;
        [CramField(87)] 
        public string DoorRaise { get; set; } = string.Empty;
        [CramField(88)] 
        public string DoorHardware { get; set; } = string.Empty;
        [CramField(89)] 
        public string DoorHardwareLocation { get; set; } = string.Empty;
        /// <summary>
        /// Shallow drawer group, in the same order as the door group at 80–89.
        /// </summary>
        [CramField(90)] 
        public string ShallowDrawerInstructions2 { get; set; } = string.Empty;
        [CramField(91)] 
        public string ShallowDrawerThickness { get; set; } = string.Empty;
        [CramField(92)] 
        public string ShallowDrawerFramingBead { get; set; } = string.Empty;
        [CramField(93)] 
        public string ShallowDrawerInstructions1 { get; set; } = string.Empty;
        [CramField(94)] 
        public string ShallowDrawerType { get; set; } = string.Empty;
        [CramField(95)] 
        public string ShallowDrawerStyle { get; set; } = string.Empty;
        [CramField(96)] 
        public string ShallowDrawerEdge { get; set; } = string.Empty;
        [CramField(97)] 
        public string ShallowDrawerRaise { get; set; } = string.Empty;
        [CramField(98)] 
        public string ShallowDrawerHardware { get; set; } = string.Empty;
        [CramField(99)] 
        public string ShallowDrawerHardwareLocation { get; set; } = string.Empty;
        /// <summary>
        /// Deep drawer group, the third repeat of the ten-field order.
        /// </summary>
        [CramField(100)] 
        public string DeepDrawerInstructions2 { get; set; } = string.Empty;
        [CramField(101)] 
        public string DeepDrawerThickness { get; set; } = string.Empty;
        [CramField(102)] 
        public string DeepDrawerFramingBead { get; set; } = string.Empty;
        [CramField(103)] 
        public string DeepDrawerInstructions1 { get; set; } = string.Empty;
        [CramField(104)] 
        public string DeepDrawerType { get; set; } = string.Empty;
        [CramField(105)] 
        public string DeepDrawerStyle { get; set; } = string.Empty;
        [CramField(106)] 
        public string DeepDrawerEdge { get; set; } = string.Empty;
        [CramField(107)] 
        public string DeepDrawerRaise { get; set; } = string.Empty;
        [CramField(108)] 
        public string DeepDrawerHardware { get; set; } = string.Empty;
        [CramField(109)] 
        public string DeepDrawerHardwareLocation { get; set; } = string.Empty;
        /// <summary>
        /// Field110 opens the finish block, 110–119: six finish options, a sheen and two
        /// index-named fields. Each has its percent 40 indices later, e.g. FinishOption1 111 with
        /// FinishOptionPercent1 151, and Sheen 117 with SheenPercent 157.
        /// </summary>
        [CramField(110)] 
        public string Field110 { get; set; } = string.Empty;
        [CramField(111)] 
        public string FinishOption1 { get; set; } = string.Empty;
        [CramField(112)] 
        public string FinishOption2 { get; set; } = string.Empty;
        [CramField(113)] 
        public string FinishOption3 { get; set; } = string.Empty;
        [CramField(114)] 
        public string FinishOption4 { get; set; } = string.Empty;
        [CramField(115)] 
        public string FinishOption5 { get; set; } = string.Empty;
        [CramField(116)] 
        public string FinishOption6 { get; set; } = string.Empty;
        [CramField(117)] 
        public string Sheen { get; set; } = string.Empty;
        [CramField(118)] 
        public string Field118 { get; set; } = string.Empty;
        [CramField(119)] 
        public string Field119 { get; set; } = string.Empty;
        /// <summary>
        /// Start of the amounts for 80–119, each at the option's index plus 40. Field120 sits
        /// across from DoorInstructions2 at 80, DoorThicknessAmount 121 from DoorThickness 81, and
        /// DoorInstructionsAmount 123 from DoorInstructions1 at 83.
        /// </summary>
        [CramField(120)] 
        public decimal Field120 { get; set; }
        [CramField(121)] 
        public decimal DoorThicknessAmount { get; set; }
        [CramField(122)] 
        public decimal DoorFramingBeadAmount { get; set; }
        [CramField(123)] 
        public decimal DoorInstructionsAmount { get; set; }
        [CramField(124)] 
        public decimal DoorTypeAmount { get; set; }
        [CramField(125)] 
        public decimal DoorStyleAmount { get; set; }
        [CramField(126)] 
        public decimal DoorEdgeAmount { get; set; }
        [CramField(127)] 
        public decimal DoorRaiseAmount { get; set; }
        [CramField(128)] 
        public decimal DoorHardwareAmount { get; set; }
        [CramField(129)] 
        public decimal DoorHardwareLocationAmount { get; set; }
        /// <summary>
        /// Field130 is the slot across from ShallowDrawerInstructions2 at 90; the shallow drawer
        /// amounts follow at 131–139.
        /// </summary>
        [CramField(130)] 
        public decimal Field130 { get; set; }
        [CramField(131)] 
        public decimal ShallowDrawerThicknessAmount { get; set; }
        [CramField(132)] 
        public decimal ShallowDrawerFramingBeadAmount { get; set; }
        [CramField(133)] 
        public decimal ShallowDrawerInstructionsAmount { get; set; }
        [CramField(134)] 
        public decimal ShallowDrawerTypeAmount { get; set; }
        [CramField(135)] 
        public decimal ShallowDrawerStyleAmount { get; set; }
        [CramField(136)] 
        public decimal ShallowDrawerEdgeAmount { get; set; }
        [CramField(137)] 
        public decimal ShallowDrawerRaiseAmount { get; set; }
        [CramField(138)] 
        public decimal ShallowDrawerHardwareAmount { get; set; }
        [CramField(139)] 
        public decimal ShallowDrawerHardwareLocationAmount { get; set; }
        /// <summary>
        /// Field140 matches DeepDrawerInstructions2 at 100; the deep drawer amounts follow at
        /// 141–149.
        /// </summary>
        [CramField(140)] 
        public decimal Field140 { get; set; }
        [CramField(141)] 
        public decimal DeepDrawerThicknessAmount { get; set; }
        [CramField(142)] 
        public decimal DeepDrawerFramingBeadAmount { get; set; }
        [CramField(143)] 
        public decimal DeepDrawerInstructionsAmount { get; set; }
        [CramField(144)] 
        public decimal DeepDrawerTypeAmount { get; set; }
        [CramField(145)] 
        public decimal DeepDrawerStyleAmount { get; set; }
        [CramField(146)] 
        public decimal DeepDrawerEdgeAmount { get; set; }
        [CramField(147)] 
        public decimal DeepDrawerRaiseAmount { get; set; }
        [CramField(148)] 
        public decimal DeepDrawerHardwareAmount { get; set; }
        [CramField(149)] 
        public decimal DeepDrawerHardwareLocationAmount { get; set; }
        /// <summary>
        /// Field150 is across from Field110; the six finish percents and SheenPercent follow at
        /// 151–157.
        /// </summary>
        [CramField(150)] 
        public decimal Field150 { get; set; }
        [CramField(151)] 
        public decimal FinishOptionPercent1 { get; set; }
        [CramField(152)] 
        public decimal FinishOptionPercent2 { get; set; }
        [CramField(153)] 
        public decimal FinishOptionPercent3 { get; set; }
        [CramField(154)] 
        public decimal FinishOptionPercent4 { get; set; }
        [CramField(155)] 
        public decimal FinishOptionPercent5 { get; set; }
        [CramField(156)] 
        public decimal FinishOptionPercent6 { get; set; }
        [CramField(157)] 
        public decimal SheenPercent { get; set; }
        [CramField(158)] 
        public decimal Field158 { get; set; }
        /// <summary>
        /// The blank line below does not detach the attribute: it still applies to Field159, the
        /// last index in the record and the partner of Field119.
        /// </summary>
        [CramField(159)] 

        public decimal Field159 { get; set; }
    }
}
