/*
 * Holds a record tagged with CramTable whose Id has no CramField index, so the indexed fields
 * start at 0 with Date. The remaining nine fields are strings, most named as pointers to other
 * records. No ForeignTable is declared for any of them.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    [CramTable("!N")]
    public class NamePosted
    {
        #nullable enable
        public string? Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        [CramField(1)]
        public string? SpouseNameId { get; set; }

        [CramField(2)]
        public string? NoteFilePtr { get; set; }

        [CramField(3)]
        public string? WeddingFilePtr { get; set; }

        [CramField(4)]
        public string? ChildrenPtr { get; set; }

        [CramField(5)]
        public string? InvoicePtr { get; set; }

        [CramField(6)]
        public string? PaymentPtr { get; set; }
        [CramField(7)]
        public string? RecieverPtr { get; set; }

        [CramField(8)]
        public string? FilePtr1099 { get; set; }

        [CramField(9)]
        public string? TelephoneLogPtr { get; set; }
        #nullable restore
    }
}
