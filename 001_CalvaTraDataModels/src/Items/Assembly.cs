/*
 * Declares the Assembly record under table key "A" and names AssemblyDetail as its detail type.
 * Assembly's properties carry CramField numbers 0 to 14, and AssemblyDetail's numbered properties
 * continue the same sequence at 15 to 18, so the two classes together use each number from 0 to 18
 * exactly once.
 */
using System;
using System.Reflection.Metadata;
using HotChocolate;

namespace CalvaTra.DataModels.Items
{
  /// <summary>
  /// This class represents an Assembly.
  /// </summary>
  [CramTable("A", Detail = typeof(AssemblyDetail))]
  public class Assembly
  {
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public decimal LaborHours1 { get; set; }

    [CramField(2)]
    public decimal LaborHours2 { get; set; }

    [CramField(3)]
    public decimal LaborHours3 { get; set; }

    [CramField(4)]
    public decimal LaborCost { get; set; }

    [CramField(5)]
    public decimal SubcontractCost { get; set; }

    [CramField(6)]
    public decimal MaterialQuantity { get; set; }

    [CramField(7)]
    public decimal MaterialCost { get; set; }

    [CramField(8)]
    public decimal SellPrice { get; set; }

    [CramField(9)]
    public string Spare1 { get; set; }

    [CramField(10)]
    public DateTime? DateFirstEntered { get; set; }

    [CramField(11)]
    public DateTime? DateLastChanged { get; set; }

    [CramField(12)]
    public string EnteredBy { get; set; }

    [CramField(13)]
    public string FeedingRate { get; set; }

    [CramField(14)]
    public decimal Weight { get; set; }
  }

  /// <summary>
  /// This class represents an AssemblyDetail.
  /// </summary>
  public class AssemblyDetail
  {
    /// <summary>
    /// Id and LineNum carry no CramField number; Id has the same string type as Assembly.Id, and
    /// LineNum is a long.
    /// </summary>
    public string Id { get; set; }

    public long LineNum { get; set; }

    /// <summary>
    /// Numbering resumes right after Assembly's last number, 14, so a new Assembly field numbered
    /// 15 would repeat the number ItemId uses.
    /// </summary>
    [CramField(15, ForeignTable = typeof(Item))]
    public string ItemId { get; set; }

    [CramField(16)]
    public decimal Quantity { get; set; }

    [CramField(17)]
    public string Remark { get; set; }

    [CramField(18)]
    public string Spare2 { get; set; }
  }
}
