/*
 * Declares the JobClass record under table key "j" with CramField numbers 0 to 39 and no detail
 * type. Every field from 2 to 29 is a long. Fields 10 to 39 form three parallel blocks of ten over
 * the same ten cost categories: primary post fields, secondary post fields, and string Negate
 * flags for the secondary ones.
 */
using System.ComponentModel;
using HotChocolate;
using CalvaTra.DataModels.Accounts;

namespace CalvaTra.DataModels.Jobs
{
  /// <summary>
  /// This class represents a JobClass.
  /// </summary>
  [CramTable("j")]
  public class JobClass
  {
    [CramField(0)]
    public string Id { get; set; }

    [CramField(1)]
    public string Description { get; set; }

    [CramField(2)]
    public long PostAmount { get; set; }

    [CramField(3)]
    public long PostQuantity { get; set; }

    [CramField(4)]
    public long GlAccountId { get; set; }

    [CramField(5)]
    public long Spare0 { get; set; }

    [CramField(6)]
    public long Spare1 { get; set; }

    [CramField(7)]
    public long Spare2 { get; set; }

    [CramField(8)]
    public long ReservedForCustomUse { get; set; }

    [CramField(9)]
    public long Spare3 { get; set; }

    /// <summary>
    /// The primary block, 10 to 19, lists labor 1 to 3, labor cost, subcontract amount, material
    /// quantity and amount, direct quantity and amount, and then billed; the secondary block
    /// repeats that order 10 higher.
    /// </summary>
    [CramField(10)]
    public long PrimaryPostFieldLabor1 { get; set; }

    [CramField(11)]
    public long PrimaryPostfieldLabor2 { get; set; }

    [CramField(12)]
    public long PrimaryPostfieldLabor3 { get; set; }

    [CramField(13)]
    public long PrimaryPostfieldLaborCost { get; set; }

    [CramField(14)]
    public long PrimaryPostfieldSubcontractAmount { get; set; }

    [CramField(15)]
    public long PrimaryPostfieldMaterialQuantity { get; set; }

    [CramField(16)]
    public long PrimaryPostfieldMaterialAmount { get; set; }

    [CramField(17)]
    public long PrimaryPostfieldDirectQuantity { get; set; }

    [CramField(18)]
    public long PrimaryPostfieldDirectAmount { get; set; }

    [CramField(19)]
    public long PrimaryPostfieldBilled { get; set; }

    /// <summary>
    /// Secondary field k sits at 20 + k for category k from 0 to 9;
    /// SecondaryPostFieldMaterialAmount is category 6, so it is 26, matching primary field 16.
    /// </summary>
    [CramField(20)]
    public long SecondaryPostFieldLabor1 { get; set; }

    [CramField(21)]
    public long SecondaryPostFieldLabor2 { get; set; }

    [CramField(22)]
    public long SecondaryPostFieldLabor3 { get; set; }

    [CramField(23)]
    public long SecondaryPostFieldLaborCost { get; set; }

    [CramField(24)]
    public long SecondaryPostFieldSubcontractAmount { get; set; }

    [CramField(25)]
    public long SecondaryPostFieldMaterialQuantity { get; set; }

    [CramField(26)]
    public long SecondaryPostFieldMaterialAmount { get; set; }

    [CramField(27)]
    public long SecondaryPostFieldDirectQuantity { get; set; }

    [CramField(28)]
    public long SecondaryPostFieldDirectAmount { get; set; }

    [CramField(29)]
    public long SecondaryPostFieldBilled { get; set; }

    /// <summary>
    /// Each Negate flag is 10 above the secondary field it names, so NegateSecondaryPostFieldBilled
    /// is 39 for SecondaryPostFieldBilled at 29. The flags are strings, while the fields they pair
    /// with are longs.
    /// </summary>
    [CramField(30)]
    public string NegateSecondaryPostFieldLabor1 { get; set; }

    [CramField(31)]
    public string NegateSecondaryPostFieldLabor2 { get; set; }

    [CramField(32)]
    public string NegateSecondaryPostFieldLabor3 { get; set; }

    [CramField(33)]
    public string NegateSecondaryPostFieldLaborCost { get; set; }

    [CramField(34)]
    public string NegateSecondaryPostFieldSubcontractAmount { get; set; }

    [CramField(35)]
    public string NegateSecondaryPostFieldMaterialQuantity { get; set; }

    [CramField(36)]
    public string NegateSecondaryPostFieldMaterialAmount { get; set; }

    [CramField(37)]
    public string NegateSecondaryPostFieldDirectQuantity { get; set; }

    [CramField(38)]
    public string NegateSecondaryPostFieldDirectAmount { get; set; }

    [CramField(39)]
    public string NegateSecondaryPostFieldBilled { get; set; }
  }
}
