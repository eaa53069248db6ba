
/*
 * Holds an untagged Id plus one indexed string, IdPtrs, at CramField 0.
 */
namespace CalvaTra.DataModels.Contacts
{
    [CramTable("!m")]
    public class SingleNameCodePosted
    {
        #nullable enable
        public string? Id { get; set; }

        [CramField(0)]
        public string? IdPtrs { get; set; }
        #nullable restore
    }
}
