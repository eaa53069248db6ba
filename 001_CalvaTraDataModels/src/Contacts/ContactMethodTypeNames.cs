/*
 * Capitalized string constants matching ContactMethodTypeIds member for member, for example Fax is
 * "Fax" there "fax".
 */
namespace CalvaTra.DataModels.Contacts
{
    public static class ContactMethodTypeNames
    {
        public const string Phone = "Phone";
        public const string Email = "Email";
        public const string Mail = "Mail";
        public const string Fax = "Fax";
        public const string Other = "Other";
        public const string Website = "Website";
    }
}
