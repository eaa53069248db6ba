
/*
 * Maps a code record to CramField indices 0 to 2: Id, Name and a spare string.
 */
namespace CalvaTra.DataModels.Contacts
{
    [CramTable("m")]
    public class SingleNameCode
    {
        #nullable enable
        [CramField(0)]
        public string? Id { get; set; }

        [CramField(1)]
        public string? Name { get; set; }

        [CramField(2)]
        public string? Spare0 { get; set; }
        #nullable restore
    }
}
