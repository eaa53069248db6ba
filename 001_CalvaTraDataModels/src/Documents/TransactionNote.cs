/*
 * Holds a grouped note, plain and formatted, attached to a record identified by table name and
 * transaction id.
 */
using HotChocolate;

namespace CalvaTra.DataModels.Documents
{
    public class TransactionNote:BaseModel
    {       
        public string Group { get; set; }
        public string Notes { get; set; }
        public string NotesFormatted { get; set; }
        public string TableName { get; set; }
        public string TransactionId { get; set; }
    }
}
