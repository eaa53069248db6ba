/*
 * One line of a record's output: the line and its field values.
 */
using System.Collections.Generic;

namespace CalvaTra.Server.Interfaces
{
    public interface IOutputItem
    {
        IItemTable Item { get; }
        IList<IOutputValue> Values { get; }
    }
}
