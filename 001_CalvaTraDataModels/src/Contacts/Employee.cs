/*
 * Describes one employee record as a flat row under the table code "E", with its fields tagged by
 * CramField ordinals 0 to 79 and EmployeeDetail named as its detail type. Most ordinals hold plain
 * values: strings for names, codes and exemption markers, decimals for amounts, long for two
 * values, and nullable DateTime for dates. Several string fields carry a ForeignTable of ZipCode
 * or PayrollCategory, which the attribute ties to those types, while the fields themselves hold
 * only strings. ZipCode and Locations have no ordinal and sit outside the numbered layout. Nothing
 * here computes or validates; every member is a plain auto-property.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// The Detail argument names EmployeeDetail, whose indexed fields continue this class's
    /// numbering at 80 to 82, so the two types together use one run of ordinals.
    /// </summary>
    [CramTable("E", Detail = typeof(EmployeeDetail))]
    public class Employee
    {
        /// <summary>
        /// Ordinals in this class run 0 to 79 with no gaps and no repeats; counting
        /// EmployeeDetail's 80 to 82, the first ordinal not yet used is 83.
        /// </summary>
        [CramField(0)]
        public string Id { get; set; }
        
        [CramField(1)]
        public string Name { get; set; }
        
        [CramField(2)]
        public string Attention { get; set; }
        
        [CramField(3)]
        public string StreetAddress { get; set; }

        /// <summary>
        /// ZipCodeId holds only the key string; the attribute's ForeignTable ties it to ZipCode,
        /// and the object-typed ZipCode property below is a separate member.
        /// </summary>
        [CramField(4, ForeignTable = typeof(ZipCode))] 
        public string ZipCodeId { get; set; }
        
        /// <summary>
        /// Carries no CramField, so it is outside the numbered layout and stays null until
        /// something assigns it.
        /// </summary>
        public ZipCode ZipCode { get; set; }
        
        [CramField(5)]
        public string ZipExt { get; set; }
        
        [CramField(6)]
        public string Email { get; set; }
        
        [CramField(7)]
        public string Phone { get; set; }
        
        [CramField(8)]
        public string Ss { get; set; }
        
        [CramField(9)]
        public string MaritalStatus { get; set; }
        
        [CramField(10)]
        public string PayFrequency { get; set; }
        
        /// <summary>
        /// Stored as long rather than string, so an unset value reads as 0, not null.
        /// </summary>
        [CramField(11)]
        public long FedDependents { get; set; }
        
        [CramField(12)]
        public decimal StateCredit { get; set; }
        
        /// <summary>
        /// These five dates are nullable, so null means no date is held, while the decimal fields
        /// default to 0 instead.
        /// </summary>
        [CramField(13)]
        public DateTime? BirthDate { get; set; }
        
        [CramField(14)]
        public DateTime? HireDate { get; set; }
        
        [CramField(15)]
        public DateTime? TerminationDate { get; set; }
        
        [CramField(16)]
        public DateTime? ReviewDate { get; set; }
        
        [CramField(17)]
        public DateTime? LastRaiseDate { get; set; }
        
        [CramField(18)]
        public decimal ExtraFedWh { get; set; }
        
        [CramField(19)]
        public string FedWhExempt { get; set; }
        
        /// <summary>
        /// StateId, OtherStateId, LocalWhId, OtherWh1 and OtherWh2 each open a group of three: a
        /// PayrollCategory key, an Extra decimal and an exempt string. The key of group k sits at
        /// ordinal 20 + 3(k − 1), so OtherWh2, group 5, is at 32.
        /// </summary>
        [CramField(20, ForeignTable = typeof(PayrollCategory))] 
        public string StateId { get; set; }
        
        [CramField(21)]
        public decimal ExtraStateWh { get; set; }
        
        [CramField(22)]
        public string StateExempt { get; set; }
        
        [CramField(23, ForeignTable = typeof(PayrollCategory))] 
        public string OtherStateId { get; set; }
        
        [CramField(24)]
        public decimal ExtraOtherStateWh { get; set; }
        
        [CramField(25)]
        public string OtherStateExempt { get; set; }
        
        [CramField(26, ForeignTable = typeof(PayrollCategory))] 
        public string LocalWhId { get; set; }
        
        [CramField(27)]
        public decimal ExtraLocalWh { get; set; }
        
        [CramField(28)]
        public string LocalWhExempt { get; set; }
        
        [CramField(29, ForeignTable = typeof(PayrollCategory))] 
        public string OtherWh1 { get; set; }
        
        [CramField(30)]
        public decimal ExtraOtherWh1 { get; set; }
        
        [CramField(31)]
        public string OtherWhExempt1 { get; set; }
        
        [CramField(32, ForeignTable = typeof(PayrollCategory))] 
        public string OtherWh2 { get; set; }
        
        [CramField(33)]
        public decimal ExtraOtherWh2 { get; set; }
        
        [CramField(34)]
        public string OtherWhExempt2 { get; set; }
        
        /// <summary>
        /// Seven slots of three fields run from 35 to 55: a PayrollCategory key, PayDedAmt and
        /// TotalToDeduct. Slot n starts at 32 + 3n, so slot 7 starts at 53. Slots 3 and 4 use
        /// PayEarn in the key name but have the same shape and ForeignTable.
        /// </summary>
        [CramField(35, ForeignTable = typeof(PayrollCategory))] 
        public string DedEarn1 { get; set; }
        
        [CramField(36)]
        public decimal PayDedAmt1 { get; set; }
        
        [CramField(37)]
        public decimal TotalToDeduct1 { get; set; }
        
        [CramField(38, ForeignTable = typeof(PayrollCategory))] 
        public string DedEarn2 { get; set; }
        
        [CramField(39)]
        public decimal PayDedAmt2 { get; set; }
        
        [CramField(40)]
        public decimal TotalToDeduct2 { get; set; }
        
        [CramField(41, ForeignTable = typeof(PayrollCategory))] 
        public string PayEarn3 { get; set; }
        
        [CramField(42)]
        public decimal PayDedAmt3 { get; set; }
        
        [CramField(43)]
        public decimal TotalToDeduct3 { get; set; }
        
        [CramField(44, ForeignTable = typeof(PayrollCategory))] 
        public string PayEarn4 { get; set; }
        
        [CramField(45)]
        public decimal PayDedAmt4 { get; set; }
        
        [CramField(46)]
        public decimal TotalToDeduct4 { get; set; }
        
        [CramField(47, ForeignTable = typeof(PayrollCategory))] 
        public string DedEarn5 { get; set; }
        
        [CramField(48)]
        public decimal PayDedAmt5 { get; set; }
        
        [CramField(49)]
        public decimal TotalToDeduct5 { get; set; }
        
        [CramField(50, ForeignTable = typeof(PayrollCategory))] 
        public string DedEarn6 { get; set; }
        
        [CramField(51)]
        public decimal PayDedAmt6 { get; set; }
        
        [CramField(52)]
        public decimal TotalToDeduct6 { get; set; }
        
        [CramField(53, ForeignTable = typeof(PayrollCategory))] 
        public string DedEarn7 { get; set; }
        
        [CramField(54)]
        public decimal PayDedAmt7 { get; set; }
        
        [CramField(55)]
        public decimal TotalToDeduct7 { get; set; }
        
        [CramField(56)]
        public string DeductOnce1 { get; set; }
        
        [CramField(57)]
        public string DeductOnce2 { get; set; }
        
        /// <summary>
        /// The three exempt markers are strings rather than bool, and this class stores whatever
        /// text they hold without checking it.
        /// </summary>
        [CramField(58)]
        public string FicaExempt { get; set; }
        
        [CramField(59)]
        public string FutaExempt { get; set; }
        
        [CramField(60)]
        public string SuiExempt { get; set; }
        
        [CramField(61)]
        public decimal Insurance { get; set; }
        
        [CramField(62)]
        public string Classification { get; set; }
        
        [CramField(63)]
        public string OtherStatus { get; set; }
        
        [CramField(64)]
        public string FederalStatus { get; set; }
        
        [CramField(65)]
        public string PensionPlan { get; set; }
        
        [CramField(66)]
        public string OtherDependents { get; set; }
        
        [CramField(67)]
        public string TimeClock { get; set; }
        
        [CramField(68)]
        public string Note { get; set; }
        
        [CramField(69)]
        public string DriversLicenseId { get; set; }
        
        [CramField(70)]
        public decimal FederalWageAdjustment { get; set; }
        
        [CramField(71)]
        public decimal FringeBenefits { get; set; }
        
        [CramField(72)]
        public string WorkmanCompId { get; set; }
        
        [CramField(73)]
        public string AutomaticVacation { get; set; }
        
        [CramField(74)]
        public string AutomaticOverTime { get; set; }
        
        [CramField(75)]
        public string BreakItemId { get; set; }
        
        [CramField(76)]
        public string Custom1 { get; set; }
        
        [CramField(77)]
        public string Custom2 { get; set; }
        
        [CramField(78)]
        public DateTime? LastTimeCardPaidDate { get; set; }
        
        /// <summary>
        /// Not nullable, unlike LastTimeCardPaidDate above, so it defaults to 0 rather than null.
        /// </summary>
        [CramField(79)]
        public long NextTimeCardToPayId { get; set; }

        /// <summary>
        /// Has no CramField and no initializer, so it is null until assigned and is not part of the
        /// numbered layout.
        /// </summary>
        public List<Location> Locations { get; set; }
    }

}
