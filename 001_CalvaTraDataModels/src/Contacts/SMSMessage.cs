/*
 * Holds an SMS message on top of BaseModel. Its account, body, sender and recipient number, name
 * and location, status and ids are all nullable strings. WasViewed is the only non-string field
 * and starts false.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class SMSMessage : BaseModel
    {
        #nullable enable
        public string? AccountId { get; set; }

        public string? Body { get; set; }

        public string? FromNumber { get; set; }

        public string? FromCity { get; set; }

        public string? FromCountry { get; set; }

        public string? FromState { get; set; }

        public string? FromZip { get; set; }

        public string? FromName { get; set; }

        public string? Status { get; set; }

        public string? SMSId { get; set; }

        public string? TableName { get; set; }

        public string? ToNumber { get; set; }

        public string? ToCity { get; set; }

        public string? ToCountry { get; set; }

        public string? ToState { get; set; }

        public string? ToZip { get; set; }

        public string? TransactionId { get; set; }

        public string? ToName { get; set; }

        public bool WasViewed { get; set; }
        #nullable restore
    }
}
