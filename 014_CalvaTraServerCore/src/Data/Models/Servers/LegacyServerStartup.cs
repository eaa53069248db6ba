/*
 * How a legacy server is started: manually, automatically, or not at all.
 */
namespace CalvaTra.Server.Core.Data.Models.Servers
{
    public enum LegacyServerStartup
    {
        Manual,
        Automatic,
        Disabled
    }
}
