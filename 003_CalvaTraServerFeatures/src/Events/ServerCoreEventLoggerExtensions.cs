using System;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Events;

public static class ServerCoreEventLoggerExtensions
{
    /// <summary>
    /// Logs a ServerCoreEvent at Information level, with the given message formatter.
    /// </summary>
    public static void LogInformation(this ILogger logger, ServerCoreEvent serverCoreEvent, Func<ServerCoreEvent, Exception, string> formatter)
    {
        logger.Log(LogLevel.Information, default(EventId), serverCoreEvent, null, formatter);
    }
}
