/*
 * Address lookup provider choice; Unset is zero, the enum's default value.
 */
namespace CalvaTra.DataModels.Addresses.Lookup
{
    public enum AddressLookupOptions
    {
        Unset,
        Melissa,
        Here,
        Google
    }
}
