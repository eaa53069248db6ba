/*
 * Declares the Material header under table key "M" with CramField numbers 0 to 9, and names
 * MaterialDetail as its detail type, whose line fields continue at 10 to 21. Unlike Job and
 * Assembly, the header Id here is a long, and MaterialDetail.Id is a long to match.
 */
using System;
using System.Reflection.Metadata;
using HotChocolate;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a Material.
  /// </summary>
  [CramTable("M", Detail = typeof(MaterialDetail))]
  public class Material
  {
    [CramField(0)]
    public long Id { get; set; }

    [CramField(1)]
    public DateTime? Date { get; set; }

    [CramField(2)]
    public string Slip { get; set; }

    /// <summary>
    /// JobId links the record to a Job by that job's string Id, and DefaultJobClassId at 6
    /// references JobClass.
    /// </summary>
    [CramField(3, ForeignTable = typeof(Job))]
    public string JobId { get; set; }

    [CramField(4)]
    public decimal TotalCostAmount { get; set; }

    [CramField(5)]
    public string JobSubcode { get; set; }

    [CramField(6, ForeignTable = typeof(JobClass))]
    public string DefaultJobClassId { get; set; }

    [CramField(7)]
    public string BillOrContract { get; set; }

    [CramField(8)]
    public long ArInvoice { get; set; }

    [CramField(9)]
    public decimal TotalSellAmount { get; set; }
  }

  /// <summary>
  /// This class represents a MaterialDetail.
  /// </summary>
  public class MaterialDetail
  {
    public long Id { get; set; }

    public long LineNum { get; set; }

    /// <summary>
    /// Numbering resumes at 10, right after Material's last field, TotalSellAmount at 9, so a new
    /// header field numbered 10 would repeat ItemId's number.
    /// </summary>
    [CramField(10, ForeignTable = typeof(Item))]
    public string ItemId { get; set; }

    [CramField(11)]
    public decimal Quantity { get; set; }

    [CramField(12)]
    public decimal Price { get; set; }

    [CramField(13)]
    public decimal Amount { get; set; }

    /// <summary>
    /// GlAccountId is a long GlAccount key that reads as 0 when unset, and JobClassId is a per-line
    /// JobClass key.
    /// </summary>
    [CramField(14, ForeignTable = typeof(GlAccount))]
    public long GlAccountId { get; set; }

    [CramField(15, ForeignTable = typeof(JobClass))]
    public string JobClassId { get; set; }

    [CramField(16)]
    public string Spare0 { get; set; }

    [CramField(17)]
    public decimal Sell { get; set; }

    [CramField(18)]
    public decimal Amount1 { get; set; }

    [CramField(19)]
    public string Unit { get; set; }

    [CramField(20)]
    public string Tax { get; set; }

    [CramField(21)]
    public string SerialNumbers { get; set; }
  }
}
