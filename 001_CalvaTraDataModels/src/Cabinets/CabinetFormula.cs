/*
 * Models a formula header bound to table "lf" with string fields 0 to 5, and names
 * CabinetFormulaDetail as its detail type through the Detail argument of CramTable. The detail
 * class carries on the numbering at fields 6 to 9, so no number is shared with the header, and its
 * ItemId is marked as referring to Items.Item.
 */
namespace CalvaTra.DataModels.Cabinets
{
    [CramTable(
        "lf",
        Detail = typeof(CabinetFormulaDetail)
    )]
    public class CabinetFormula
    {
        [CramField(0)]
        public string Id { get; set; } = string.Empty;
        [CramField(1)]
        public string Field1 { get; set; } = string.Empty;
        [CramField(2)]
        public string Field2 { get; set; } = string.Empty;
        [CramField(3)]
        public string Field3 { get; set; } = string.Empty;
        [CramField(4)]
        public string Field4 { get; set; } = string.Empty;
        [CramField(5)]
        public string Field5 { get; set; } = string.Empty;
    }

    public class CabinetFormulaDetail
    {
        /// <summary>
        /// Id and LineNum have no CramField attribute, so unlike the other properties they are not
        /// tied to a numbered field.
        /// </summary>
        public long Id { get; set; }

        public long LineNum { get; set; }

        [CramField(6, ForeignTable = typeof(Items.Item))]
        public string ItemId { get; set; } = string.Empty;

        [CramField(7)]
        public string Formula { get; set; } = string.Empty;

        [CramField(8)]
        public string Field8 { get; set; } = string.Empty;

        [CramField(9)]
        public string Field9 { get; set; } = string.Empty;
    }
}
