namespace CalvaTra.Events.Cache;

public static class CacheHelpers
{
    /// <summary>
    /// The memory-cache key of one user's entry: the user id followed by the entry's suffix, e.g.
    /// "42" and "-email-confirmation-status" give "42-email-confirmation-status".
    /// </summary>
    public static string GenerateKey(string userId, string suffix)
    {
        return userId + suffix;
    }
}
