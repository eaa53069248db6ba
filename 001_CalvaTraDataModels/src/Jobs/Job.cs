/*
 * Declares the Job header record under table key "J" with CramField numbers 0 to 89, and names
 * JobDetail as its detail type, whose numbered fields continue at 90. Foreign-table markers tie a
 * job to ZipCode, Customer, Salesperson, JobClass, CustomerType, Department and three GlAccount
 * entries. Several groups follow a fixed pattern of consecutive numbers, such as the eight
 * JobDates and the four billing stages, so a field's number can be derived from its position
 * within its group.
 */
using System;
using HotChocolate;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a Job.
  /// </summary>
  [CramTable("J", Detail = typeof(JobDetail))]
  public class Job
  {
    /// <summary>
    /// Id is a string, and Material.JobId refers back to it as a string foreign key.
    /// </summary>
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public string Name { get; set; }

    [CramField(2)]
    public string NameCont { get; set; }

    [CramField(3)]
    public string StreetAddress { get; set; }

    /// <summary>
    /// ZipCodeId holds the key into ZipCode, while ZipExt, at the next number, is a plain string
    /// with no foreign table.
    /// </summary>
    [CramField(4, ForeignTable = typeof(ZipCode))]
    public string ZipCodeId { get; set; }

    [CramField(5)]
    public string ZipExt { get; set; }

    [CramField(6, ForeignTable = typeof(Customer))]
    public string CustomerId { get; set; }

    [CramField(7)]
    public string JobPhone { get; set; }

    [CramField(8, ForeignTable = typeof(Salesperson))]
    public string SalespersonId { get; set; }

    [CramField(9)]
    public DateTime? AwardDate { get; set; }

    [CramField(10)]
    public DateTime? EndDate { get; set; }

    [CramField(11)]
    public decimal CostFromScheduling { get; set; }

    [CramField(12)]
    public string ContactPerson { get; set; }

    [CramField(13)]
    public string Type { get; set; }

    [CramField(14)]
    public string FixedOty { get; set; }

    [CramField(15)]
    public string TrimSize { get; set; }

    [CramField(16)]
    public string BookPages { get; set; }

    [CramField(17)]
    public string ManuscriptPages { get; set; }

    [CramField(18)]
    public string ShipResidentialCommercial { get; set; }

    [CramField(19)]
    public string NumberOfColors { get; set; }

    [CramField(20)]
    public string NumberOfCopies { get; set; }

    [CramField(21)]
    public string SubcontractDisc { get; set; }

    [CramField(22)]
    public string LaborBillCode { get; set; }

    [CramField(23)]
    public string BillCodeDetailCombineSubJobclass { get; set; }

    [CramField(24)]
    public string InspectionDescription { get; set; }

    [CramField(25)]
    public DateTime? InspectionDate { get; set; }

    [CramField(26)]
    public string Building { get; set; }

    [CramField(27)]
    public string GroupId { get; set; }

    [CramField(28, ForeignTable = typeof(JobClass))]
    public string JobClassId { get; set; }

    [CramField(29)]
    public string Spare1 { get; set; }

    [CramField(30)]
    public decimal EstimatedHours { get; set; }

    [CramField(31)]
    public long ChangeOrders { get; set; }

    [CramField(32)]
    public decimal AmountChangeOrders { get; set; }

    [CramField(33)]
    public decimal ContractedPrice { get; set; }

    [CramField(34)]
    public string CommissionDollars { get; set; }

    [CramField(35)]
    public string CommissionPercent { get; set; }

    [CramField(36)]
    public string RetainerPercent { get; set; }

    [CramField(37)]
    public string TaxCode { get; set; }

    [CramField(38, ForeignTable = typeof(CustomerType))]
    public string CustomerTypeId { get; set; }

    [CramField(39)]
    public DateTime? DateStarted { get; set; }

    [CramField(40, ForeignTable = typeof(Department))]
    public string DepartmentId { get; set; }

    /// <summary>
    /// OhCode1 through SubContractSaleGlAccountId repeat Department's fields 3 to 10 in the same
    /// order, each 38 higher; for example, FixedOverhead is 7 there and 45 here.
    /// </summary>
    [CramField(41)]
    public string OhCode1 { get; set; }

    [CramField(42)]
    public string OhCode2 { get; set; }

    [CramField(43)]
    public string OhCode3 { get; set; }

    [CramField(44)]
    public string OhCode4 { get; set; }

    [CramField(45)]
    public decimal FixedOverhead { get; set; }

    /// <summary>
    /// The three sale accounts are long keys into GlAccount, so 0 rather than null marks an unset
    /// account.
    /// </summary>
    [CramField(46, ForeignTable = typeof(GlAccount))]
    public long LaborSaleGlAccountId { get; set; }

    [CramField(47, ForeignTable = typeof(GlAccount))]
    public long MaterialSaleGlAccountId { get; set; }

    [CramField(48, ForeignTable = typeof(GlAccount))]
    public long SubContractSaleGlAccountId { get; set; }

    [CramField(49)]
    public decimal ScaleWage { get; set; }

    [CramField(50)]
    public string Advertiser { get; set; }

    [CramField(51)]
    public string QuoteNumber { get; set; }

    [CramField(52)]
    public DateTime? QuoteDate { get; set; }

    [CramField(53)]
    public string CallAnsweredBy { get; set; }

    [CramField(54)]
    public string Foreman { get; set; }

    [CramField(55)]
    public string JobDescription1 { get; set; }

    [CramField(56)]
    public string JobDescription2 { get; set; }

    [CramField(57)]
    public string JobDescription3 { get; set; }

    [CramField(58)]
    public string JobDescription4 { get; set; }

    [CramField(59)]
    public string JobDescription5 { get; set; }

    /// <summary>
    /// LaborBillingRate1 to LaborBillingRate3 are consecutive, so rate n is field 59 + n; the
    /// LaborBillingRate table holds Rate1 to Rate3 in the same order at 1 to 3.
    /// </summary>
    [CramField(60)]
    public decimal LaborBillingRate1 { get; set; }

    [CramField(61)]
    public decimal LaborBillingRate2 { get; set; }

    [CramField(62)]
    public decimal LaborBillingRate3 { get; set; }

    /// <summary>
    /// Department also has MaterialDiscountPercent, at 11; the job carries its own value at 63.
    /// </summary>
    [CramField(63)]
    public decimal MaterialDiscountPercent { get; set; }

    [CramField(64)]
    public string CustomerPo { get; set; }

    [CramField(65)]
    public string CustomerTerms { get; set; }

    /// <summary>
    /// JobDates1 to JobDates8 run from 66 to 73, so JobDates n is field 65 + n; for example,
    /// JobDates5 is 70. All are nullable, so unset dates stay null.
    /// </summary>
    [CramField(66)]
    public DateTime? JobDates1 { get; set; }

    [CramField(67)]
    public DateTime? JobDates2 { get; set; }

    [CramField(68)]
    public DateTime? JobDates3 { get; set; }

    [CramField(69)]
    public DateTime? JobDates4 { get; set; }

    [CramField(70)]
    public DateTime? JobDates5 { get; set; }

    [CramField(71)]
    public DateTime? JobDates6 { get; set; }

    [CramField(72)]
    public DateTime? JobDates7 { get; set; }

    [CramField(73)]
    public DateTime? JobDates8 { get; set; }

    [CramField(74)]
    public DateTime? LastDateBilled { get; set; }

    /// <summary>
    /// LastBillRefBilled, LastMatRefBilled and LastTimeRefBilled are longs at 75 to 77, which read
    /// as 0 when never set.
    /// </summary>
    [CramField(75)]
    public long LastBillRefBilled { get; set; }

    [CramField(76)]
    public long LastMatRefBilled { get; set; }

    [CramField(77)]
    public long LastTimeRefBilled { get; set; }

    /// <summary>
    /// Each of the four billing stages takes three consecutive numbers, for date, amount and
    /// description, starting at 78. Stage n uses 75 + 3n, 76 + 3n and 77 + 3n, so stage 3 is
    /// DateCompleted3 at 84, AmountToBill3 at 85 and BillDescription3 at 86.
    /// </summary>
    [CramField(78)]
    public DateTime? DateCompleted1 { get; set; }

    [CramField(79)]
    public decimal AmountToBill1 { get; set; }

    [CramField(80)]
    public string BillDescription1 { get; set; }

    [CramField(81)]
    public DateTime? DateCompleted2 { get; set; }

    [CramField(82)]
    public decimal AmountToBill2 { get; set; }

    [CramField(83)]
    public string BillDescription2 { get; set; }

    [CramField(84)]
    public DateTime? DateCompleted3 { get; set; }

    [CramField(85)]
    public decimal AmountToBill3 { get; set; }

    [CramField(86)]
    public string BillDescription3 { get; set; }

    [CramField(87)]
    public DateTime? DateCompleted4 { get; set; }

    [CramField(88)]
    public decimal AmountToBill4 { get; set; }

    /// <summary>
    /// BillDescription4 at 89 is the last header number, and JobDetail resumes at 90, so a new
    /// header field here would need 90 and would repeat JobDetail.ItemId's number.
    /// </summary>
    [CramField(89)]
    public string BillDescription4 { get; set; }
  }
}
