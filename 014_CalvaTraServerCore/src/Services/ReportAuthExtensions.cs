/*
 * Appends "-custom" to a report id when the custom flag is set.
 */
namespace CalvaTra.Server.Core.Services
{
    public static class ReportAuthExtensions
    {
        public static string CustomizeReportId(this string id, bool custom) => $"{id}{(custom ? "-custom" : "")}";
    }
}
