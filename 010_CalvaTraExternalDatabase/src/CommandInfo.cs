/*
 * Entry for a command tied to a database id, holding a SQL Server or MySQL command together with
 * the tasks producing its result or reader.
 */
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace CalvaTra.ExternalDatabase
{
    public class CommandInfo:BaseInfo
    {
        public string DatabaseId { get; set; }
        public Task<string> DataResult { get; set; }
        public Task<Boolean> ReadResult { get; set; }
        public SqlCommand SQLCommand { get; set; }
        public Task<SqlDataReader> SQLReader { get; set; }
        public MySqlCommand MySQLCommand { get; set; }
        public Task<MySqlDataReader> MySQLReader { get; set; }

    //Find Execute Task

        public Task FindExecuteTask()
        {
            // Checks DataResult first, then the SQL Server reader, then the MySQL reader, and
            // returns the first non-null task, or null when none is set.
            if (DataResult != null)
            {
                return DataResult;
            }
            else if (SQLReader != null)
            {
                return SQLReader;
            }
            else if (MySQLReader != null)
            {
                return MySQLReader;
            }
            return null;
        }

    }
}
