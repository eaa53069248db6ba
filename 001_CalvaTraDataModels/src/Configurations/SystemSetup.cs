/*
 * Company-wide setup, held as one record type mapped to table "#", whose properties carry
 * CramField indexes 0 through 203 with no gaps or repeats. The indexed properties hold the stored
 * fields. ShortName, Initials, Icon, IconFileName, Logo and the ZipCode and ReportStylesheet
 * objects carry no index, so they sit outside that numbering. Properties whose ForeignTable names
 * GlAccount, ZipCode, CustomerType or JobClass reference rows of those types. The run of indexes
 * is numbered by hand, so a new field takes 204 to keep the sequence unbroken.
 */
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Reports;
using System;

namespace CalvaTra.DataModels.Configurations
{
    /// <summary>
    /// SystemSetupPosted is mapped to "!#", which is this table name with a leading "!", in the
    /// same way that VendorPosted uses "!V".
    /// </summary>
    [CramTable("#")]
    public class SystemSetup
    {
        /// <summary>
        /// These five properties have no CramField index, so they are not among the numbered fields
        /// 0 to 203.
        /// </summary>
        public string ShortName { get; set; }
        public string Initials { get; set; }
        /// <summary>
        /// Icon and Logo are raw bytes. IconFileName here and LogoFileName at index 165 are
        /// separate strings, so setting one image does not fill in any file name.
        /// </summary>
        public byte[] Icon { get; set; }
        public String IconFileName { get; set; }
        public byte[] Logo { get;  set; }

        /// <summary>
        /// Id is a String at index 0, which is the same position ZipCode gives its own String Id.
        /// </summary>
        [CramField(0)]
        public String Id { get; set; }

        [CramField(1)]
        public String Name { get; set; }

        [CramField(2)]
        public String NameCont { get; set; }

        [CramField(3)]
        public String StreetAddress { get; set; }

        /// <summary>
        /// ZipCodeId is a String, matching the String Id of ZipCode. The ZipCode object below has
        /// no index, and nothing in this class fills it in, so it stays null until other code
        /// assigns it.
        /// </summary>
        [CramField(4, ForeignTable = typeof(ZipCode))]
        public String ZipCodeId { get; set; }
        public ZipCode ZipCode { get; set; }

        [CramField(5)]
        public String ZipExt { get; set; }

        [CramField(6)]
        public String Email { get; set; }

        [CramField(7)]
        public String Phone { get; set; }

        /// <summary>
        /// Nullable dates and decimals can hold no value, but every long field defaults to 0 when
        /// unset. This means an unset GL account reference reads as account 0.
        /// </summary>
        [CramField(8)]
        public DateTime? SystemDate { get; set; }

        /// <summary>
        /// YearEndMonth is a plain long with no range check, so this property accepts any value,
        /// including 0 or 13.
        /// </summary>
        [CramField(9)]
        public long YearEndMonth { get; set; }

        /// <summary>
        /// GL account references are stored as long, unlike the String keys used for ZipCode,
        /// CustomerType and JobClass.
        /// </summary>
        [CramField(10, ForeignTable = typeof(GlAccount))]
        public long ARGLAccountId { get; set; }

        [CramField(11, ForeignTable = typeof(GlAccount))]
        public long APGLAccountId { get; set; }

        [CramField(12, ForeignTable = typeof(GlAccount))]
        public long PayrollCashGLAccountId { get; set; }

        [CramField(13, ForeignTable = typeof(GlAccount))]
        public long InventoryStartGLAccountId { get; set; }

        [CramField(14, ForeignTable = typeof(GlAccount))]
        public long InventoryEndGLAccountId { get; set; }

        /// <summary>
        /// InventoryReversal lacks the GLAccountId suffix, but its ForeignTable still names
        /// GlAccount, so the attribute, not the name, marks it as an account reference.
        /// </summary>
        [CramField(15, ForeignTable = typeof(GlAccount))]
        public long InventoryReversal { get; set; }

        [CramField(16, ForeignTable = typeof(GlAccount))]
        public long RetainedEarningsGLAccountId { get; set; }

        [CramField(17, ForeignTable = typeof(GlAccount))]
        public long SaleStartGLAccountId { get; set; }

        [CramField(18, ForeignTable = typeof(GlAccount))]
        public long PurchaseStartGLAccountId { get; set; }

        [CramField(19, ForeignTable = typeof(GlAccount))]
        public long PurchaseEndGLAccountId { get; set; }

        /// <summary>
        /// Bank1 to Bank5 each pair a name string with a GL account reference, at indexes 20/21,
        /// 23/24, 26/27, 29/30 and 32/33. Unrelated settings fill 22, 25, 28 and 31 between the
        /// pairs, so the banks are not at evenly spaced indexes.
        /// </summary>
        [CramField(20)]
        public String Bank1Name { get; set; }

        [CramField(21, ForeignTable = typeof(GlAccount))]
        public long Bank1GLAccountId { get; set; }

        [CramField(22)]
        public String SpecialAltBScreens { get; set; }

        [CramField(23)]
        public String Bank2Name { get; set; }

        [CramField(24, ForeignTable = typeof(GlAccount))]
        public long Bank2GLAccountId { get; set; }

        [CramField(25)]
        public String OrderPrinter { get; set; }

        [CramField(26)]
        public String Bank3Name { get; set; }

        [CramField(27, ForeignTable = typeof(GlAccount))]
        public long Bank3GLAccountId { get; set; }

        [CramField(28)]
        public String CompanyNumber { get; set; }

        [CramField(29)]
        public String Bank4Name { get; set; }

        [CramField(30, ForeignTable = typeof(GlAccount))]
        public long Bank4GLAccountId { get; set; }

        [CramField(31)]
        public String LabelPrinter { get; set; }

        [CramField(32)]
        public String Bank5Name { get; set; }

        [CramField(33, ForeignTable = typeof(GlAccount))]
        public long Bank5GLAccountId { get; set; }

        [CramField(34, ForeignTable = typeof(GlAccount))]
        public long FloorPlanningGLAccountId { get; set; }

        [CramField(35)]
        public long DepartmentMultiplier { get; set; }

        /// <summary>
        /// CustomerTypeId is a String key marked with CustomerType as its ForeignTable, and it is
        /// the only CustomerType reference here.
        /// </summary>
        [CramField(36, ForeignTable =typeof(CustomerType))]
        public String CustomerTypeId { get; set; }

        /// <summary>
        /// InventoryMarkup is a nullable decimal with no scale or range set on it here.
        /// </summary>
        [CramField(37)]
        public decimal? InventoryMarkup { get; set; }

        [CramField(38)]
        public String Tax { get; set; }

        /// <summary>
        /// The finance-charge settings run from index 39 (FCDaysFree) to 46 (LastFCDate), with
        /// FCGLAccountId at 44 as their account reference.
        /// </summary>
        [CramField(39)]
        public long FCDaysFree { get; set; }

        [CramField(40)]
        public String FCRemark { get; set; }

        [CramField(41)]
        public decimal? FCRate { get; set; }

        [CramField(42)]
        public decimal? FCMinimumCharge { get; set; }

        [CramField(43)]
        public long FCDays { get; set; }

        [CramField(44, ForeignTable = typeof(GlAccount))]
        public long FCGLAccountId { get; set; }

        [CramField(45)]
        public String CompoundInt { get; set; }

        [CramField(46)]
        public DateTime? LastFCDate { get; set; }

        [CramField(47)]
        public long MaximumProposalId { get; set; }

        [CramField(48)]
        public long CustomerStatementReportNumber { get; set; }

        [CramField(49)]
        public decimal? LowerStatementLimit { get; set; }

        [CramField(50)]
        public decimal? UpperStatementLimit { get; set; }

        [CramField(51, ForeignTable = typeof(GlAccount))]
        public long APLedgerGLAccountId { get; set; }

        [CramField(52, ForeignTable = typeof(GlAccount))]
        public long APDiscountGLAccountId { get; set; }

        [CramField(53, ForeignTable = typeof(GlAccount))]
        public long SuspenseGLAccountId { get; set; }

        /// <summary>
        /// Settings named like switches, such as SuppressStockErrors, AutoBackOrders and PricePOs,
        /// are typed String rather than bool, so the type does not limit them to two values.
        /// </summary>
        [CramField(54)]
        public String SuppressStockErrors { get; set; }

        [CramField(55)]
        public String PriceUpdateId { get; set; }

        [CramField(56)]
        public long APGLAdder { get; set; }

        [CramField(57)]
        public decimal? OTBase { get; set; }

        [CramField(58)]
        public decimal? OTFactor { get; set; }

        [CramField(59)]
        public long OTPerDays { get; set; }

        [CramField(60)]
        public long OTPerEndDay { get; set; }

        [CramField(61)]
        public String APCloseout { get; set; }

        [CramField(62)]
        public String AutoBackOrders { get; set; }

        [CramField(63)]
        public String ARInvoiceMessage { get; set; }

        [CramField(64)]
        public long PrintCustomerMessageNumber { get; set; }

        [CramField(65, ForeignTable = typeof(GlAccount))]
        public long ARDiscountGLAccountId { get; set; }

        [CramField(66, ForeignTable = typeof(GlAccount))]
        public long SaleGLAccountId { get; set; }

        [CramField(67, ForeignTable = typeof(GlAccount))]
        public long PurchaseGLAccountId { get; set; }

        [CramField(68)]
        public String OmitCompanyHeadingARInvoice { get; set; }

        [CramField(69)]
        public String APCheckPrinter { get; set; }

        [CramField(70)]
        public String GLCheckPrinter { get; set; }

        [CramField(71)]
        public String ARInvoicePrinter { get; set; }

        [CramField(72)]
        public String EIN { get; set; }

        [CramField(73, ForeignTable = typeof(GlAccount))]
        public long SubcontractGLAccountId { get; set; }

        [CramField(74)]
        public long SubcontractAdder { get; set; }

        [CramField(75)]
        public long ARInvoiceReportNumber { get; set; }

        [CramField(76, ForeignTable = typeof(GlAccount))]
        public long JobLaborSaleGLAccountId { get; set; }

        [CramField(77, ForeignTable = typeof(GlAccount))]
        public long JobMaterialSaleGLAccountId { get; set; }

        [CramField(78, ForeignTable = typeof(GlAccount))]
        public long JobSubContractSaleGLAccountId { get; set; }

        [CramField(79)]
        public decimal? JobAPMaterialMarkup { get; set; }

        [CramField(80)]
        public decimal? JobAPSubcontractMarkup { get; set; }

        [CramField(81)]
        public decimal? PriceUpdateMultiplier { get; set; }

        /// <summary>
        /// BillingJobClassId is a String key with JobClass as its ForeignTable, and it is the only
        /// JobClass reference in this class.
        /// </summary>
        [CramField(82, ForeignTable = typeof(JobClass))]
        public String BillingJobClassId { get; set; }

        [CramField(83)]
        public String PricePOs { get; set; }

        /// <summary>
        /// DepositTicketBankAccountId is a String with no ForeignTable, unlike the long GL account
        /// fields and the Bank1 to Bank5 account references.
        /// </summary>
        [CramField(84)]
        public String DepositTicketBankAccountId { get; set; }

        [CramField(85)]
        public String CreateQuotePriceFile { get; set; }

        [CramField(86)]
        public String GLStatementFootnote { get; set; }

        [CramField(87)]
        public String AutoPostDeposits { get; set; }

        [CramField(88)]
        public decimal? APBookIncrease { get; set; }

        [CramField(89)]
        public long POSInvoiceReportNumber { get; set; }

        [CramField(90, ForeignTable = typeof(GlAccount))]
        public long CommissionSaleStartGLAccountId { get; set; }

        [CramField(91, ForeignTable = typeof(GlAccount))]
        public long CommissionSaleEndGLAccountId { get; set; }

        [CramField(92)]
        public long PaycheckSequenceNumber { get; set; }

        [CramField(93, ForeignTable = typeof(GlAccount))]
        public long SpecialDepositGLAccountId { get; set; }

        [CramField(94)]
        public String MultiLocationId { get; set; }

        [CramField(95)]
        public long DepartmentStartNumber { get; set; }

        /// <summary>
        /// CurrentPeriodNumber, PeriodsPerYear and YearBeginningFieldNumber, at 96 to 98, are plain
        /// longs. No code here ties them to the 32 period end dates that follow.
        /// </summary>
        [CramField(96)]
        public long CurrentPeriodNumber { get; set; }

        [CramField(97)]
        public long PeriodsPerYear { get; set; }

        [CramField(98)]
        public long YearBeginningFieldNumber { get; set; }

        /// <summary>
        /// PeriodEndDate00 to PeriodEndDate31 occupy indexes 99 to 130, so slot NN sits at 99 + NN.
        /// For example, PeriodEndDate12 is index 111 and PeriodEndDate31 is index 130.
        /// </summary>
        [CramField(99)]
        public DateTime? PeriodEndDate00 { get; set; }

        [CramField(100)]
        public DateTime? PeriodEndDate01 { get; set; }

        [CramField(101)]
        public DateTime? PeriodEndDate02 { get; set; }

        [CramField(102)]
        public DateTime? PeriodEndDate03 { get; set; }

        [CramField(103)]
        public DateTime? PeriodEndDate04 { get; set; }

        [CramField(104)]
        public DateTime? PeriodEndDate05 { get; set; }

        [CramField(105)]
        public DateTime? PeriodEndDate06 { get; set; }

        [CramField(106)]
        public DateTime? PeriodEndDate07 { get; set; }

        [CramField(107)]
        public DateTime? PeriodEndDate08 { get; set; }

        [CramField(108)]
        public DateTime? PeriodEndDate09 { get; set; }

        [CramField(109)]
        public DateTime? PeriodEndDate10 { get; set; }

        [CramField(110)]
        public DateTime? PeriodEndDate11 { get; set; }

        [CramField(111)]
        public DateTime? PeriodEndDate12 { get; set; }

        [CramField(112)]
        public DateTime? PeriodEndDate13 { get; set; }

        [CramField(113)]
        public DateTime? PeriodEndDate14 { get; set; }

        [CramField(114)]
        public DateTime? PeriodEndDate15 { get; set; }

        [CramField(115)]
        public DateTime? PeriodEndDate16 { get; set; }

        [CramField(116)]
        public DateTime? PeriodEndDate17 { get; set; }

        [CramField(117)]
        public DateTime? PeriodEndDate18 { get; set; }

        [CramField(118)]
        public DateTime? PeriodEndDate19 { get; set; }

        [CramField(119)]
        public DateTime? PeriodEndDate20 { get; set; }

        [CramField(120)]
        public DateTime? PeriodEndDate21 { get; set; }

        [CramField(121)]
        public DateTime? PeriodEndDate22 { get; set; }

        [CramField(122)]
        public DateTime? PeriodEndDate23 { get; set; }

        [CramField(123)]
        public DateTime? PeriodEndDate24 { get; set; }

        [CramField(124)]
        public DateTime? PeriodEndDate25 { get; set; }

        [CramField(125)]
        public DateTime? PeriodEndDate26 { get; set; }

        [CramField(126)]
        public DateTime? PeriodEndDate27 { get; set; }

        [CramField(127)]
        public DateTime? PeriodEndDate28 { get; set; }

        [CramField(128)]
        public DateTime? PeriodEndDate29 { get; set; }

        [CramField(129)]
        public DateTime? PeriodEndDate30 { get; set; }

        /// <summary>
        /// The last period slot ends at 130, and the next index, 131, goes to BackupDevice.
        /// </summary>
        [CramField(130)]
        public DateTime? PeriodEndDate31 { get; set; }

        [CramField(131)]
        public String BackupDevice { get; set; }

        [CramField(132, ForeignTable = typeof(GlAccount))]
        public long CustomerPrepaymentGLAccountId { get; set; }

        [CramField(133)]
        public long AutoBackupUserNumber { get; set; }

        [CramField(134, ForeignTable = typeof(GlAccount))]
        public long VendorPrepaymentGLAccountId { get; set; }

        [CramField(135)]
        public long NumberOfARInvoices { get; set; }

        [CramField(136, ForeignTable = typeof(GlAccount))]
        public long VendorShippingTicketGLAccountId { get; set; }

        /// <summary>
        /// Field137 and Field138, like Field175 and Field183 through Field203, are named only by
        /// their index.
        /// </summary>
        [CramField(137)]
        public long Field137 { get; set; }

        [CramField(138)]
        public long Field138 { get; set; }

        [CramField(139)]
        public String ShowStockIconsOnWorkOrder { get; set; }

        [CramField(140)]
        public String BaseModemNumber { get; set; }

        /// <summary>
        /// The seven id-format strings at 141 to 147 cover vendor, customer and name records, each
        /// in person and company forms, plus employees. Their format syntax is not defined in this
        /// class.
        /// </summary>
        [CramField(141)]
        public String VendorPersonIdFormat { get; set; }

        [CramField(142)]
        public String VendorCompanyIdFormat { get; set; }

        [CramField(143)]
        public String CustomerPersonIdFormat { get; set; }

        [CramField(144)]
        public String CustomerCompanyIdFormat { get; set; }

        [CramField(145)]
        public String NamePersonIdFormat { get; set; }

        [CramField(146)]
        public String NameCompanyIdFormat { get; set; }

        [CramField(147)]
        public String EmployeeIdFormat { get; set; }

        [CramField(148)]
        public String EnvelopePrinter { get; set; }

        [CramField(149)]
        public String SupportPhone { get; set; }

        [CramField(150)]
        public String SupportPhone2 { get; set; }

        [CramField(151)]
        public String SupportPhone3 { get; set; }

        [CramField(152)]
        public String OmitPOHeading { get; set; }

        /// <summary>
        /// TransactionsAvailable, AllocatedTransactions and Transactions are three separate longs,
        /// and no code here keeps any one of them in step with another.
        /// </summary>
        [CramField(153)]
        public long TransactionsAvailable { get; set; }

        [CramField(154)]
        public long AllocatedTransactions { get; set; }

        [CramField(155)]
        public long Transactions { get; set; }

        [CramField(156)]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// GLLockDate here, and APLockDate, ARLockDate and StockAdjustLockDate at 180 to 182, are
        /// nullable, so each can be left without a date.
        /// </summary>
        [CramField(157)]
        public DateTime? GLLockDate { get; set; }

        [CramField(158)]
        public String TaxOnOrder { get; set; }

        [CramField(159)]
        public String Custom { get; set; }

        [CramField(160, ForeignTable = typeof(GlAccount))]
        public long CreditCardTransitGLAccountId { get; set; }

        [CramField(161)]
        public String AllowNegativeDiscounts { get; set; }

        [CramField(162)]
        public String AutoAddItemsToInvoice { get; set; }

        /// <summary>
        /// Printer names are spread through the record: OrderPrinter 25, LabelPrinter 31,
        /// APCheckPrinter 69, GLCheckPrinter 70, ARInvoicePrinter 71, EnvelopePrinter 148, Printer
        /// 163 and FaxPrinterName 167.
        /// </summary>
        [CramField(163)]
        public String Printer { get; set; }

        [CramField(164)]
        public String FaxPort { get; set; }

        [CramField(165)]
        public String LogoFileName { get; set; }

        [CramField(166)]
        public String LogoMacroNumber { get; set; }

        [CramField(167)]
        public String FaxPrinterName { get; set; }

        [CramField(168)]
        public String SignatureFileName { get; set; }

        [CramField(169)]
        public String CheckFormat { get; set; }

        [CramField(170)]
        public String ShowWorkOrderListOnInvoice { get; set; }

        [CramField(171)]
        public String ShowWorkOrderListOnWorkOrder { get; set; }

        [CramField(172)]
        public String ListPriceIncludeFreight { get; set; }

        [CramField(173)]
        public String CombineOrSplitCheckPrintJobs { get; set; }

        [CramField(174)]
        public String GiftCardItemId { get; set; }

        [CramField(175)]
        public String Field175 { get; set; }

        [CramField(176)]
        public String BusinessHours { get; set; }

        [CramField(177)]
        public String Fax { get; set; }

        [CramField(178)]
        public String Website { get; set; }

        /// <summary>
        /// ReportStylesheetId has no ForeignTable, yet the ReportStylesheet property below holds a
        /// Stylesheet object beside it with no CramField index.
        /// </summary>
        [CramField(179)]
        public String ReportStylesheetId { get; set; }
        public Stylesheet ReportStylesheet { get; set; }

        [CramField(180)]
        public DateTime? APLockDate { get; set; }

        [CramField(181)]
        public DateTime? ARLockDate { get; set; }

        [CramField(182)]
        public DateTime? StockAdjustLockDate { get; set; }

        /// <summary>
        /// Indexes 183 to 203 are typed in blocks: nullable dates at 183 to 189, longs at 190 to
        /// 199 and nullable decimals at 200 to 203.
        /// </summary>
        [CramField(183)]
        public DateTime? Field183 { get; set; }

        [CramField(184)]
        public DateTime? Field184 { get; set; }

        [CramField(185)]
        public DateTime? Field185 { get; set; }

        [CramField(186)]
        public DateTime? Field186 { get; set; }

        [CramField(187)]
        public DateTime? Field187 { get; set; }

        [CramField(188)]
        public DateTime? Field188 { get; set; }

        [CramField(189)]
        public DateTime? Field189 { get; set; }

        [CramField(190)]
        public long Field190 { get; set; }

        [CramField(191)]
        public long Field191 { get; set; }

        [CramField(192)]
        public long Field192 { get; set; }

        [CramField(193)]
        public long Field193 { get; set; }

        [CramField(194)]
        public long Field194 { get; set; }

        [CramField(195)]
        public long Field195 { get; set; }

        [CramField(196)]
        public long Field196 { get; set; }

        [CramField(197)]
        public long Field197 { get; set; }

        [CramField(198)]
        public long Field198 { get; set; }

        [CramField(199)]
        public long Field199 { get; set; }

        [CramField(200)]
        public decimal? Field200 { get; set; }

        [CramField(201)]
        public decimal? Field201 { get; set; }

        [CramField(202)]
        public decimal? Field202 { get; set; }

        /// <summary>
        /// Index 203 is the highest in use, and every index from 0 up to here is used exactly once.
        /// </summary>
        [CramField(203)]
        public decimal? Field203 { get; set; }
    }
}
