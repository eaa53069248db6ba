/*
 * Connection entry built by ConnectionFactory.OpenConnection: the settings it was opened with, the
 * lowercased type and isolation-level text, and the opening task and transaction for the provider
 * that Type names.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace CalvaTra.ExternalDatabase
{
    public class ConnectionInfo : BaseInfo
    {
        /// <summary>
        /// Lowercased "sql" or "mysql"; selects which of the provider-specific members below are
        /// set.
        /// </summary>
        public string Type { get; set; }
        public string Server { get; set; }
        public string Database { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public string CharacterSet { get; set; }
        public string TransName { get; set; }
        public string TransIsolationLevel { get; set; }
        /// <summary>
        /// Task opening the SQL Server connection; its Result is the connection once the task has
        /// completed.
        /// </summary>
        public Task<SqlConnection> SqlCon { get; set; }
        public SqlTransaction SQLTrans { get; set; }
        public Task<MySqlConnection> MySqlCon { get; set; }
        public MySqlTransaction MySQLTrans { get; set; }
    }
}
