/*
 * Holds extra per-employee data under table code "4" as 69 CramField ordinals, 0 to 68: an
 * emergency contact, spouse details, three raise entries, eight dependents and four
 * bank-and-account entries. The link to an employee is the EmployeeId string at ordinal 0; no
 * ForeignTable is set on it and no Detail type is named. Repeated groups are laid out at fixed
 * offsets rather than as lists, so the class shape fixes how many entries of each kind a record
 * can hold.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable("4")]
    public class EmployeeAdditionalInfo
    {
        /// <summary>
        /// Named EmployeeId rather than Id, and unlike Employee.ZipCodeId it carries no
        /// ForeignTable, so the attribute records no link to Employee.
        /// </summary>
        [CramField(0)]
        public string EmployeeId { get; set; }
        
        [CramField(1)]
        public string SpouseName { get; set; }
        
        [CramField(2)]
        public string SpouseWorkPhone { get; set; }
        
        [CramField(3)]
        public string SpouseInsuranceCo { get; set; }
        
        [CramField(4)]
        public string InEmergencyNotify { get; set; }
        
        [CramField(5)]
        public string Relationship { get; set; }
        
        [CramField(6)]
        public string Phone { get; set; }
        
        [CramField(7)]
        public string VehicleMake { get; set; }
        
        [CramField(8)]
        public string VehicleLicenseNumber { get; set; }
        
        [CramField(9)]
        public DateTime? DrugTestDate { get; set; }
        
        [CramField(10)]
        public string SpouseSs { get; set; }
        
        [CramField(11)]
        public DateTime? SpouseBirthDate { get; set; }
        
        /// <summary>
        /// Three raise entries run in parallel blocks: dates at 12 to 14, rates at 15 to 17 and
        /// comments at 18 to 20, so entry n sits at 11 + n, 14 + n and 17 + n. Comment4 at 29 falls
        /// outside these blocks.
        /// </summary>
        [CramField(12)]
        public DateTime? RaiseDate1 { get; set; }
        
        [CramField(13)]
        public DateTime? RaiseDate2 { get; set; }
        
        [CramField(14)]
        public DateTime? RaiseDate3 { get; set; }
        
        [CramField(15)]
        public decimal PayRate1 { get; set; }
        
        [CramField(16)]
        public decimal PayRate2 { get; set; }
        
        [CramField(17)]
        public decimal PayRate3 { get; set; }
        
        [CramField(18)]
        public string Comment1 { get; set; }
        
        [CramField(19)]
        public string Comment2 { get; set; }
        
        [CramField(20)]
        public string Comment3 { get; set; }
        
        /// <summary>
        /// Each dependent's data is split across three blocks: the name at 20 + n, the ss at 50 + n
        /// and the birth date at 60 + n, so dependent 3 uses ordinals 23, 53 and 63.
        /// </summary>
        [CramField(21)]
        public string Dependent1Name { get; set; }
        
        [CramField(22)]
        public string Dependent2Name { get; set; }
        
        [CramField(23)]
        public string Dependent3Name { get; set; }
        
        [CramField(24)]
        public string Dependent4Name { get; set; }
        
        [CramField(25)]
        public string Dependent5Name { get; set; }
        
        [CramField(26)]
        public string Dependent6Name { get; set; }
        
        [CramField(27)]
        public string Dependent7Name { get; set; }
        
        [CramField(28)]
        public string Dependent8Name { get; set; }
        
        [CramField(29)]
        public string Comment4 { get; set; }
        
        /// <summary>
        /// A string rather than bool, and nothing in this class ties it to the four bank entries
        /// below.
        /// </summary>
        [CramField(30)]
        public string EnableDirectDeposit { get; set; }
        
        /// <summary>
        /// Four entries of five fields each fill 31 to 50, in the order BankNumber, AccountNumber,
        /// AmountOrPercentage, DollarsOrPercentOrH, Remark. Entry k starts at 26 + 5k, so entry 3
        /// starts at 41.
        /// </summary>
        [CramField(31)]
        public string BankNumber1 { get; set; }
        
        [CramField(32)]
        public string AccountNumber1 { get; set; }
        
        [CramField(33)]
        public decimal AmountOrPercentage1 { get; set; }
        
        /// <summary>
        /// The decimal before it and this string are stored side by side, and the class enforces no
        /// link between their values.
        /// </summary>
        [CramField(34)]
        public string DollarsOrPercentOrH1 { get; set; }
        
        [CramField(35)]
        public string Remark1 { get; set; }
        
        [CramField(36)]
        public string BankNumber2 { get; set; }
        
        [CramField(37)]
        public string AccountNumber2 { get; set; }
        
        [CramField(38)]
        public decimal AmountOrPercentage2 { get; set; }
        
        [CramField(39)]
        public string DollarsOrPercentOrH2 { get; set; }
        
        [CramField(40)]
        public string Remark2 { get; set; }
        
        [CramField(41)]
        public string BankNumber3 { get; set; }
        
        [CramField(42)]
        public string AccountNumber3 { get; set; }
        
        [CramField(43)]
        public decimal AmountOrPercentage3 { get; set; }
        
        [CramField(44)]
        public string DollarsOrPercentOrH3 { get; set; }
        
        [CramField(45)]
        public string Remark3 { get; set; }
        
        [CramField(46)]
        public string BankNumber4 { get; set; }
        
        [CramField(47)]
        public string AccountNumber4 { get; set; }
        
        [CramField(48)]
        public decimal AmountOrPercentage4 { get; set; }
        
        [CramField(49)]
        public string DollarsOrPercentOrH4 { get; set; }
        
        [CramField(50)]
        public string Remark4 { get; set; }
        
        [CramField(51)]
        public string Dependent1ss { get; set; }
        
        [CramField(52)]
        public string Dependent2ss { get; set; }
        
        [CramField(53)]
        public string Dependent3ss { get; set; }
        
        [CramField(54)]
        public string Dependent4ss { get; set; }
        
        [CramField(55)]
        public string Dependent5ss { get; set; }
        
        [CramField(56)]
        public string Dependent6ss { get; set; }
        
        [CramField(57)]
        public string Dependent7ss { get; set; }
        
        [CramField(58)]
        public string Dependent8ss { get; set; }
        
        /// <summary>
        /// Spare6 and Spare7 fill ordinals 59 and 60, between the dependent ss block and the
        /// dependent birth date block.
        /// </summary>
        [CramField(59)]
        public string Spare6 { get; set; }
        
        [CramField(60)]
        public string Spare7 { get; set; }
        
        [CramField(61)]
        public DateTime? Dependent1BirthDate { get; set; }
        
        [CramField(62)]
        public DateTime? Dependent2BirthDate { get; set; }
        
        [CramField(63)]
        public DateTime? Dependent3BirthDate { get; set; }
        
        [CramField(64)]
        public DateTime? Dependent4BirthDate { get; set; }
        
        [CramField(65)]
        public DateTime? Dependent5BirthDate { get; set; }
        
        [CramField(66)]
        public DateTime? Dependent6BirthDate { get; set; }
        
        [CramField(67)]
        public DateTime? Dependent7BirthDate { get; set; }
        
        [CramField(68)]
        public DateTime? Dependent8BirthDate { get; set; }

    }
}
