/*
 * Describes one posted payroll row under table code "!E" with CramField ordinals 0 to 99. It holds
 * a date, wage amounts, tax amounts, deductions, hours, wage bases, net pay, 41 PriorYtd amounts,
 * nine Ptr strings, two dated amounts and hours due. Id has no ordinal, so the numbered layout
 * starts with Date. Amounts and hours are decimals that default to 0, dates are nullable, and
 * nothing here derives one field from another. Several blocks line up by a fixed offset, which the
 * comments below spell out.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// Unlike Employee's "E" table, this one names no Detail type.
    /// </summary>
    [CramTable("!E")]
    public class EmployeePosted
    {
        /// <summary>
        /// Has no CramField, so it is not among ordinals 0 to 99 and stays null until assigned.
        /// </summary>
        public string Id { get; set; }
        
        [CramField(0)]
        public DateTime? Date { get; set; }
        
        /// <summary>
        /// Eight wage amounts sit at 1 to 8 and the hours of the same names at 26 to 33, an offset
        /// of 25. So OvertimeWage at 2 pairs with OvertimeHours at 27, and OtherWage4 at 8 pairs
        /// with OtherHours4 at 33.
        /// </summary>
        [CramField(1)]
        public decimal RegularWage { get; set; }
        
        [CramField(2)]
        public decimal OvertimeWage { get; set; }
        
        [CramField(3)]
        public decimal VacationWage { get; set; }
        
        [CramField(4)]
        public decimal HolidayWage { get; set; }
        
        [CramField(5)]
        public decimal OtherWage1 { get; set; }
        
        [CramField(6)]
        public decimal OtherWage2 { get; set; }
        
        [CramField(7)]
        public decimal OtherWage3 { get; set; }
        
        [CramField(8)]
        public decimal OtherWage4 { get; set; }
        
        /// <summary>
        /// The seven tax amounts at 9 to 15 line up with the seven wage bases at 34 to 40 by the
        /// same offset of 25. So StateWhTax at 11 pairs with StateWage at 36, and OtherWhTax at 15
        /// pairs with OtherWhWage at 40.
        /// </summary>
        [CramField(9)]
        public decimal FedWhTax { get; set; }
        
        [CramField(10)]
        public decimal FicaWhTax { get; set; }
        
        [CramField(11)]
        public decimal StateWhTax { get; set; }
        
        [CramField(12)]
        public decimal OtherStateWhTax { get; set; }
        
        [CramField(13)]
        public decimal LocalWhTax { get; set; }
        
        [CramField(14)]
        public decimal MedicareWhTax { get; set; }
        
        [CramField(15)]
        public decimal OtherWhTax { get; set; }
        
        /// <summary>
        /// There are seven deduction amounts at 16 to 22, the same count as the seven deduction
        /// slots on Employee; nothing in either class ties them together by number.
        /// </summary>
        [CramField(16)]
        public decimal Deduction1 { get; set; }
        
        [CramField(17)]
        public decimal Deduction2 { get; set; }
        
        [CramField(18)]
        public decimal Deduction3 { get; set; }
        
        [CramField(19)]
        public decimal Deduction4 { get; set; }
        
        [CramField(20)]
        public decimal Deduction5 { get; set; }
        
        [CramField(21)]
        public decimal Deduction6 { get; set; }
        
        [CramField(22)]
        public decimal Deduction7 { get; set; }
        
        /// <summary>
        /// Tips, Insurance and TemporaryDeduction at 23 to 25 close the amount block before the
        /// hours start at 26.
        /// </summary>
        [CramField(23)]
        public decimal Tips { get; set; }
        
        [CramField(24)]
        public decimal Insurance { get; set; }
        
        [CramField(25)]
        public decimal TemporaryDeduction { get; set; }

        [CramField(26)]
        public decimal RegularHours { get; set; }
        
        [CramField(27)]
        public decimal OvertimeHours { get; set; }
        
        [CramField(28)]
        public decimal VacationHours { get; set; }
        
        [CramField(29)]
        public decimal HolidayHours { get; set; }
        
        [CramField(30)]
        public decimal OtherHours1 { get; set; }
        
        [CramField(31)]
        public decimal OtherHours2 { get; set; }
        
        [CramField(32)]
        public decimal OtherHours3 { get; set; }
        
        [CramField(33)]
        public decimal OtherHours4 { get; set; }
        
        [CramField(34)]
        public decimal FedWage { get; set; }
        
        [CramField(35)]
        public decimal FicaWage { get; set; }
        
        [CramField(36)]
        public decimal StateWage { get; set; }
        
        [CramField(37)]
        public decimal OtherStateWage { get; set; }
        
        [CramField(38)]
        public decimal LocalWage { get; set; }
        
        [CramField(39)]
        public decimal MedicareWage { get; set; }
        
        [CramField(40)]
        public decimal OtherWhWage { get; set; }
        
        /// <summary>
        /// Stored as given; this class does not compute it from the wage, tax or deduction fields.
        /// </summary>
        [CramField(41)]
        public decimal NetPay { get; set; }
        
        /// <summary>
        /// PriorYtd01 to PriorYtd41 fill 42 to 82, so PriorYtd n sits at 41 + n and PriorYtd41 is
        /// at 82. There are 41 of them, one per ordinal 1 to 41 above, but nothing in the class
        /// links them beyond that count.
        /// </summary>
        [CramField(42)]
        public decimal PriorYtd01 { get; set; }
        
        [CramField(43)]
        public decimal PriorYtd02 { get; set; }
        
        [CramField(44)]
        public decimal PriorYtd03 { get; set; }
        
        [CramField(45)]
        public decimal PriorYtd04 { get; set; }
        
        [CramField(46)]
        public decimal PriorYtd05 { get; set; }
        
        [CramField(47)]
        public decimal PriorYtd06 { get; set; }
        
        [CramField(48)]
        public decimal PriorYtd07 { get; set; }
        
        [CramField(49)]
        public decimal PriorYtd08 { get; set; }
        
        [CramField(50)]
        public decimal PriorYtd09 { get; set; }
        
        [CramField(51)]
        public decimal PriorYtd10 { get; set; }
        
        [CramField(52)]
        public decimal PriorYtd11 { get; set; }
        
        [CramField(53)]
        public decimal PriorYtd12 { get; set; }
        
        [CramField(54)]
        public decimal PriorYtd13 { get; set; }
        
        [CramField(55)]
        public decimal PriorYtd14 { get; set; }
        
        [CramField(56)]
        public decimal PriorYtd15 { get; set; }
        
        [CramField(57)]
        public decimal PriorYtd16 { get; set; }
        
        [CramField(58)]
        public decimal PriorYtd17 { get; set; }
        
        [CramField(59)]
        public decimal PriorYtd18 { get; set; }
        
        [CramField(60)]
        public decimal PriorYtd19 { get; set; }
        
        [CramField(61)]
        public decimal PriorYtd20 { get; set; }
        
        [CramField(62)]
        public decimal PriorYtd21 { get; set; }
        
        [CramField(63)]
        public decimal PriorYtd22 { get; set; }

        [CramField(64)]
        public decimal PriorYtd23 { get; set; }
        
        [CramField(65)]
        public decimal PriorYtd24 { get; set; }

        [CramField(66)]
        public decimal PriorYtd25 { get; set; }

        [CramField(67)]
        public decimal PriorYtd26 { get; set; }

        [CramField(68)]
        public decimal PriorYtd27 { get; set; }

        [CramField(69)]
        public decimal PriorYtd28 { get; set; }

        [CramField(70)]
        public decimal PriorYtd29 { get; set; }

        [CramField(71)]
        public decimal PriorYtd30 { get; set; }

        [CramField(72)]
        public decimal PriorYtd31 { get; set; }

        [CramField(73)]
        public decimal PriorYtd32 { get; set; }

        [CramField(74)]
        public decimal PriorYtd33 { get; set; }

        [CramField(75)]
        public decimal PriorYtd34 { get; set; }

        [CramField(76)]
        public decimal PriorYtd35 { get; set; }

        [CramField(77)]
        public decimal PriorYtd36 { get; set; }

        [CramField(78)]
        public decimal PriorYtd37 { get; set; }

        [CramField(79)]
        public decimal PriorYtd38 { get; set; }

        [CramField(80)]
        public decimal PriorYtd39 { get; set; }

        [CramField(81)]
        public decimal PriorYtd40 { get; set; }

        [CramField(82)]
        public decimal PriorYtd41 { get; set; }

        /// <summary>
        /// Nine Ptr strings fill 83 to 91; ReservedAutomaticPtr1 and ReservedAutomaticPtr2 at 90
        /// and 91 belong to the same run.
        /// </summary>
        [CramField(83)]
        public string PaycheckPtr { get; set; }
        
        [CramField(84)]
        public string TimeCardPtr { get; set; }
        
        [CramField(85)]
        public string VacationPtr { get; set; }
        
        [CramField(86)]
        public string SickPtr { get; set; }
        
        [CramField(87)]
        public string HolidayPtr { get; set; }
        
        [CramField(88)]
        public string OtherPtr { get; set; }
        
        [CramField(89)]
        public string AutomaticVacationPtr { get; set; }
        
        [CramField(90)]
        public string ReservedAutomaticPtr1 { get; set; }
        
        [CramField(91)]
        public string ReservedAutomaticPtr2 { get; set; }
        
        /// <summary>
        /// Two date-and-amount pairs sit at 92/93 and 94/95. The date can be null while the amount
        /// defaults to 0, so a fresh object holds a null date with a zero amount.
        /// </summary>
        [CramField(92)]
        public DateTime? PrivelegeDeductionDate { get; set; }
        
        [CramField(93)]
        public decimal PrivelegeDeductionAmount { get; set; }
        
        [CramField(94)]
        public DateTime? OneTimeDeductionDate { get; set; }
        
        [CramField(95)]
        public decimal OneTimeDeductionAmount { get; set; }

        /// <summary>
        /// Hours due at 96 to 98 and Spare0 at 99 end the layout; 99 is the highest ordinal in this
        /// class.
        /// </summary>
        [CramField(96)]
        public decimal VacationHoursDue { get; set; }
        
        [CramField(97)]
        public decimal SickHoursDue { get; set; }
        
        [CramField(98)]
        public decimal HolidayHoursDue { get; set; }
        
        [CramField(99)]
        public decimal Spare0 { get; set; }

    }
}
