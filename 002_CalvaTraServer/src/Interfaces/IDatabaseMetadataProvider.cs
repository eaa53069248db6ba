using System.Collections.Generic;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The CRAM database's table layouts, from which each user's tables are made.
    /// </summary>
    public interface IDatabaseMetadataProvider
    {
        IEnumerable<TableMetadata> Tables { get; }
    }
}
