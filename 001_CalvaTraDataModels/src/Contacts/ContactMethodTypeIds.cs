/*
 * Six lowercase string constants, one per contact method kind; ContactMethodTypeNames holds the
 * capitalized counterparts.
 */
namespace CalvaTra.DataModels.Contacts
{
    public static class ContactMethodTypeIds
    {
        public const string Phone = "phone";
        public const string Email = "email";
        public const string Mail = "mail";
        public const string Fax = "fax";
        public const string Other = "other";
        public const string Website = "website";
    }
}
