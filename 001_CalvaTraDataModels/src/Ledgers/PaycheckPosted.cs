/*
 * Uses "!P", the "P" code with a leading "!". IdPtrs is the only positioned field.
 */
namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("!P")]
    public class PaycheckPosted
    {
        public long Id { get; set; }
        [CramField(0)]
        public string IdPtrs { get; set; }
    }
}
