/*
 * A read-only list of a table's lines, by index, adding no members.
 */
using System.Collections.Generic;

namespace CalvaTra.Server.Interfaces
{
    public interface IItemCollection : IReadOnlyList<IItemTable>
    {
    }
}
