// Stand-in for the native runtime's database engine and its metadata: the table layouts given to
// the host, and records kept in managed memory per table, by the value of their first field, that
// a field refers to when the host is told which table it refers to.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;

namespace LegacyServerHost
{
    public class DatabaseMetadata : IDatabaseMetadataProvider
    {
        private readonly List<TableMetadata> tables;

        public DatabaseMetadata(IEnumerable<TableMetadata> tables)
        {
            this.tables = tables.ToList();
        }

        public IEnumerable<TableMetadata> Tables { get { return tables; } }
    }

    public class Database : IDatabase
    {
        private readonly ConcurrentDictionary<(string table, string field), TableMetadata> references = new ConcurrentDictionary<(string, string), TableMetadata>();
        private readonly ConcurrentDictionary<(string table, string key), string[]> records = new ConcurrentDictionary<(string, string), string[]>();

        /// <summary>
        /// The field of a table refers to records of another table.
        /// </summary>
        public void AddReference(string tableId, string fieldName, TableMetadata foreignTable)
        {
            references[(tableId, fieldName)] = foreignTable;
        }

        /// <summary>
        /// A record of a table: its values in field order, the first being its key.
        /// </summary>
        public void AddRecord(string tableId, params string[] values)
        {
            records[(tableId, values[0])] = values;
        }

        public IUserTable TryGetForeignTable(TableField field)
        {
            if (!references.TryGetValue((field.Table.Id, field.Name), out var foreign))
                return null;
            if (!records.TryGetValue((foreign.Id, (string)field), out var values))
                return null;

            var table = new UserTable(field.Table.User, foreign) { IsLoaded = true };
            for (var i = 0; i < table.Count && i < values.Length; i++)
                table[i].Value = values[i];
            return table;
        }
    }
}
