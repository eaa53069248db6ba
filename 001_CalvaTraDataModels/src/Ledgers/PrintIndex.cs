/*
 * A two-field record under code "k": a string Id at position 0 and Spare0 at 1.
 */
namespace CalvaTra.DataModels.Ledgers
{
    [CramTable("k")]
    public class PrintIndex
    {
        [CramField(0)]
        public string Id { get; set; }
        [CramField(1)]
        public string Spare0 { get; set; }
    }
}
