/*
 * Holds who provided a verification, when, and its verification identifier.
 */
using System;

namespace CalvaTra.DataModels.Contacts
{
    public class Verification
    {
        public String Provider { get; set; }
        public DateTime Date { get; set; }
        public string VerificationId { get; set; }
    }
}
