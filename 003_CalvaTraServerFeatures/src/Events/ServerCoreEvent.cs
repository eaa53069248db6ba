using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.Events;

/// <summary>
/// A server event written through the logger as its state. The logger reads it as a list of
/// properties: "EventId" first, then each property added with WithProperty ("Data", "CompanyId",
/// "DataId", ...), which the log targets pick up as event properties.
/// </summary>
public class ServerCoreEvent : IReadOnlyList<KeyValuePair<string, object>>
{
    private readonly List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();

    public ServerCoreEvent(string eventId)
    {
        EventId = eventId;
        properties.Add(new KeyValuePair<string, object>("EventId", eventId));
    }

    public string EventId { get; }

    /// <summary>
    /// Adds a property, or replaces one of the same key, and returns this event.
    /// </summary>
    public ServerCoreEvent WithProperty(string key, object value)
    {
        var index = properties.FindIndex(p => p.Key == key);
        var property = new KeyValuePair<string, object>(key, value);

        if (index < 0)
        {
            properties.Add(property);
        }
        else
        {
            properties[index] = property;
        }

        return this;
    }

    /// <summary>
    /// The log message of an event: its id, then its other properties as key=value.
    /// </summary>
    public static Func<ServerCoreEvent, Exception, string> Formatter { get; } = (e, exception) =>
    {
        var message = string.Join(", ", new[] { e.EventId }.Concat(e.properties.Skip(1).Select(p => p.Key + "=" + p.Value)));
        return exception == null ? message : message + ": " + exception.Message;
    };

    public override string ToString() => Formatter(this, null);

    public KeyValuePair<string, object> this[int index] => properties[index];

    public int Count => properties.Count;

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => properties.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
