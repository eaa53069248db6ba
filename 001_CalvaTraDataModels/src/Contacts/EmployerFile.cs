/*
 * Holds one employer payroll setup record as a flat class. Every property is a nullable string,
 * and each is tagged with a CramField index from 0 to 74 under the CramTable attribute. Indices 1
 * to 26 name PayrollCategory as their ForeignTable, tying each earnings, tax, deduction or other
 * slot to that table. The remaining fields hold tax rates and limits, employer tax ids, bank
 * details and per-tax exemption lists. All of them are kept as text, with no parsing or validation
 * in this class.
 */
using CalvaTra.DataModels.Ledgers;

namespace CalvaTra.DataModels.Contacts
{
    /// <summary>
    /// The CramField indices below run from 0 to 74 without gaps or repeats. A new property needs
    /// an index that does not collide with an existing one.
    /// </summary>
    [CramTable("F")]
    public class EmployerFile
    {
        #nullable enable
        /// <summary>
        /// The #nullable enable above is never restored inside this class. Every string? member
        /// here is therefore an annotated nullable reference, and null simply leaves a field unset.
        /// </summary>
        [CramField(0)]
        public string? Id { get; set; }

        /// <summary>
        /// Fields 1 through 26 all declare PayrollCategory as ForeignTable. A null value leaves
        /// that payroll slot without a category.
        /// </summary>
        [CramField(1, ForeignTable = typeof(PayrollCategory))]
        public string? RegularHours { get; set; }

        [CramField(2, ForeignTable = typeof(PayrollCategory))]
        public string? Overtime { get; set; }

        [CramField(3, ForeignTable = typeof(PayrollCategory))]
        public string? Vacation { get; set; }

        [CramField(4, ForeignTable = typeof(PayrollCategory))]
        public string? Holiday { get; set; }

        [CramField(5, ForeignTable = typeof(PayrollCategory))]
        public string? Other1 { get; set; }

        [CramField(6, ForeignTable = typeof(PayrollCategory))]
        public string? Other2 { get; set; }

        [CramField(7, ForeignTable = typeof(PayrollCategory))]
        public string? Other3 { get; set; }

        [CramField(8, ForeignTable = typeof(PayrollCategory))]
        public string? BonusCommissions { get; set; }

        [CramField(9, ForeignTable = typeof(PayrollCategory))]
        public string? Fed { get; set; }

        [CramField(10, ForeignTable = typeof(PayrollCategory))]
        public string? Fica { get; set; }

        [CramField(11, ForeignTable = typeof(PayrollCategory))]
        public string? State { get; set; }

        [CramField(12, ForeignTable = typeof(PayrollCategory))]
        public string? OtherState { get; set; }

        [CramField(13, ForeignTable = typeof(PayrollCategory))]
        public string? Local { get; set; }

        [CramField(14, ForeignTable = typeof(PayrollCategory))]
        public string? Medicare { get; set; }

        [CramField(15, ForeignTable = typeof(PayrollCategory))]
        public string? Other4 { get; set; }

        [CramField(16, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction1 { get; set; }

        [CramField(17, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction2 { get; set; }

        [CramField(18, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction3 { get; set; }

        [CramField(19, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction4 { get; set; }

        [CramField(20, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction5 { get; set; }

        [CramField(21, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction6 { get; set; }

        [CramField(22, ForeignTable = typeof(PayrollCategory))]
        public string? Deduction7 { get; set; }

        [CramField(23, ForeignTable = typeof(PayrollCategory))]
        public string? Tips { get; set; }

        [CramField(24, ForeignTable = typeof(PayrollCategory))]
        public string? Insurance { get; set; }

        [CramField(25, ForeignTable = typeof(PayrollCategory))]
        public string? Privilege { get; set; }

        [CramField(26, ForeignTable = typeof(PayrollCategory))]
        public string? Other5 { get; set; }

        /// <summary>
        /// From index 27 on, no field declares a ForeignTable, so these values are plain text as
        /// far as this model goes.
        /// </summary>
        [CramField(27)]
        public string? NewPageWhenPrintingDepLabor { get; set; }

        [CramField(28)]
        public string? AutoFedDepositCheck { get; set; }

        [CramField(29)]
        public string? CheckOrStub { get; set; }

        [CramField(30)]
        public string? FedId { get; set; }

        [CramField(31)]
        public string? StateUnemployment { get; set; }

        /// <summary>
        /// The FICA, FUTA, SUTA and Medicare rates and limits are strings, as are the two other
        /// employer taxes. Any arithmetic on them needs the caller to parse them first, and an
        /// empty or malformed value is not caught here.
        /// </summary>
        [CramField(32)]
        public string? FicaRate { get; set; }

        [CramField(33)]
        public string? FicaLimit { get; set; }

        [CramField(34)]
        public string? FutaRate { get; set; }

        [CramField(35)]
        public string? FutaLimit { get; set; }

        [CramField(36)]
        public string? SutaRate { get; set; }

        [CramField(37)]
        public string? SutaLimit { get; set; }

        [CramField(38)]
        public string? MedicareRate { get; set; }

        [CramField(39)]
        public string? MedicareLimit { get; set; }

        [CramField(40)]
        public string? OtherEmployerTax1 { get; set; }

        [CramField(41)]
        public string? OtherEmployerLimit1 { get; set; }

        [CramField(42)]
        public string? OtherEmployerTax2 { get; set; }

        [CramField(43)]
        public string? OtherEmployerLimit2 { get; set; }

        /// <summary>
        /// The employer tax id fields at 44 to 49 pair with the rate and limit fields above by name
        /// only. Nothing in the class ties them together.
        /// </summary>
        [CramField(44)]
        public string? EmployerFicaId { get; set; }

        [CramField(45)]
        public string? EmployerMedicareId { get; set; }

        [CramField(46)]
        public string? EmployerFedUnemploymentId { get; set; }

        [CramField(47)]
        public string? EmployerStateUnemploymentId { get; set; }

        [CramField(48)]
        public string? EmployerOtherTaxId1 { get; set; }

        [CramField(49)]
        public string? EmployerOtherTaxId2 { get; set; }

        [CramField(50)]
        public string? Spare0 { get; set; }

        /// <summary>
        /// Despite its name, this field carries no ForeignTable, unlike indices 1 to 26, so it is
        /// not declared as a link to PayrollCategory.
        /// </summary>
        [CramField(51)]
        public string? VacationCreditPayrollCategoryId { get; set; }

        /// <summary>
        /// The direct deposit bank name, bank number and account number are held as plain strings
        /// with no format check.
        /// </summary>
        [CramField(52)]
        public string? DirectDepositBankName { get; set; }

        [CramField(53)]
        public string? DirectDepositBankNumber { get; set; }

        [CramField(54)]
        public string? DirectDepositAccountNumber { get; set; }

        [CramField(55)]
        public string? EmployerName { get; set; }

        [CramField(56)]
        public string? Spare1 { get; set; }

        [CramField(57)]
        public string? Spare2 { get; set; }

        [CramField(58)]
        public string? Spare3 { get; set; }
		
		[CramField(59)]
        public string? Spare4 { get; set; }
		
		/// <summary>
		/// Indices 60 to 72 follow the withholding and employer tax slots, with one text field per
		/// tax. No structure is imposed on their content here.
		/// </summary>
		[CramField(60)]
        public string? FedWhFieldsNotTaxable { get; set; }
		
		[CramField(61)]
        public string? FicaWhFieldsNotTaxable { get; set; }
		
		[CramField(62)]
        public string? StateWhFieldsNotTaxable { get; set; }
		
		[CramField(63)]
        public string? OutOfStateWhFieldsNotTaxable { get; set; }
		
		[CramField(64)]
        public string? LocalWhFieldsNotTaxable { get; set; }
		
		[CramField(65)]
        public string? MedicareWhFieldsNotTaxable { get; set; }
		
		[CramField(66)]
        public string? OtherWhFieldsNotTaxable1 { get; set; }
		
		[CramField(67)]
        public string? EmployerFicaFieldsNotTaxable { get; set; }
		
		[CramField(68)]
        public string? EmployerMedicareFieldsNotTaxable { get; set; }
		
		[CramField(69)]
        public string? EmployerFedUnemploymentFieldsNotTaxable { get; set; }
		
		[CramField(70)]
        public string? EmployerStateUnemploymentSuiFieldsNotTaxable { get; set; }
		
		[CramField(71)]
        public string? EmployerOtherTaxFieldsNotTaxable1 { get; set; }
		
		[CramField(72)]
        public string? EmployerOtherTaxFieldsNotTaxable2 { get; set; }
		
		/// <summary>
		/// Index 74 is the highest in use, so a new field takes 75 unless a Spare slot at 50 or 56
		/// to 59 is reused.
		/// </summary>
		[CramField(73)]
        public string? EmployerStateId { get; set; }
		
		[CramField(74)]
        public string? EmploymentCode { get; set; }
    }
}
