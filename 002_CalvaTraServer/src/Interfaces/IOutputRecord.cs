/*
 * A table's record as an output: its header values, its lines, its posted values, and whether it
 * is loaded or changed.
 */
using System.Collections.Generic;

namespace CalvaTra.Server.Interfaces
{
    public interface IOutputRecord : IOutput
    {
        IUserTable Table { get; }
        IList<IOutputValue> Values { get; }
        IList<IOutputItem> Items { get; }
        bool IsChanged { get; }
        bool IsLoaded { get; }
        IList<IOutputValue> Posted { get; }
    }
}
