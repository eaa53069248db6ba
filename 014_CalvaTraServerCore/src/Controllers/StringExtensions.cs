namespace CalvaTra.Server.Core.Controllers
{
    /// <summary>string.IsNullOrWhiteSpace as an extension method, as the contact extensions call it.</summary>
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
