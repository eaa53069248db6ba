/*
 * Runs the host's "Commands" interface against a live MySQL or MariaDB server whose connection
 * string comes from the CALVATRA_TEST_MYSQL environment variable. Each database test creates a
 * throwaway database through its own admin connection, drives every command as user 14 through the
 * shared host, and drops the database in a finally block. Commands run asynchronously: a command
 * is added under an id on connection "db", started, and then polled with IsExecuteComplete before
 * its result is read. When the variable is unset, the two database tests return at once and pass;
 * the unsupported-kind test needs no server.
 */
using System;
using System.Diagnostics;
using System.Threading;
using CalvaTra.Server.Interfaces;
using MySql.Data.MySqlClient;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>
    /// The external-database commands against MariaDB (CALVATRA_TEST_MYSQL), the "mysql" kind.
    /// </summary>
    [Collection("Host")]
    public class ExternalDatabaseTests
    {
        /// <summary>
        /// Shared with the other classes of the "Host" collection, so the connection ids and
        /// command ids used here live in one running host.
        /// </summary>
        private readonly HostFixture host;
        private readonly IUser user;

        public ExternalDatabaseTests(HostFixture host)
        {
            this.host = host;
            // User 14 is fetched once per test instance, and every Call runs on its behalf.
            user = host.Host.Users.GetUser(14);
        }

        /// <summary>
        /// Sends a command by name to the host's "Commands" target and returns its raw result,
        /// which tests compare with true, false or strings.
        /// </summary>
        private object Call(string method, params object[] arguments)
        {
            return host.Host.Invoke(user, "Commands", method, arguments);
        }

        /// <summary>
        /// Polls every 50 ms for at most 20 seconds and then asserts the condition once more, so a
        /// timeout fails the test instead of hanging, and a condition that turned true after the
        /// last check still passes.
        /// </summary>
        private void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(50);
            Assert.True(done());
        }

        /// <summary>
        /// Adds a command on connection "db", starts it the way the kind names, and blocks until it
        /// completes; both the add and the start must answer true.
        /// </summary>
        private void Run(string id, string sql, string kind = "ExecuteNonQuery")
        {
            Assert.Equal(true, Call("AddCommand", id, sql, "db"));
            Assert.Equal(true, Call(kind, id));
            WaitFor(() => (bool)Call("IsExecuteComplete", id));
        }

        [Fact]
        public void CommandsAndATransactionRunOnAMySqlConnection()
        {
            var connection = Environment.GetEnvironmentVariable("CALVATRA_TEST_MYSQL");
            if (string.IsNullOrEmpty(connection))
                return;
            var settings = new MySqlConnectionStringBuilder(connection);
            // "N" formats the GUID as 32 hex digits with no hyphens; its first 12 give a name that
            // is unlikely to clash with a parallel run.
            var database = "calvatra_ext_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var admin = new MySqlConnection(connection))
            {
                admin.Open();
                new MySqlCommand("CREATE DATABASE " + database, admin).ExecuteNonQuery();
            }

            try
            {
                Call("ClearLastLocalError");
                // The server and port are joined as "host;Port=n", and the database, user and
                // password come from the parsed connection string. The open finishes
                // asynchronously, hence the wait.
                Call("OpenConnection", "db", "mysql", settings.Server + ";Port=" + settings.Port, database, settings.UserID, settings.Password);
                WaitFor(() => (bool)Call("IsConnectionOpen", "db"));

                Run("create", "CREATE TABLE customer (id INT, name VARCHAR(40))");
                // Parameters are added between AddCommand and the start, so they are bound before
                // the insert runs.
                Assert.Equal(true, Call("AddCommand", "insert", "INSERT INTO customer VALUES (@id, @name)", "db"));
                Call("AddCmdParam", "insert", "@id", "1");
                Call("AddCmdParam", "insert", "@name", "Acme");
                Call("ExecuteNonQuery", "insert");
                WaitFor(() => (bool)Call("IsExecuteComplete", "insert"));
                // The non-query result is the affected row count, as a string.
                Assert.Equal("1", Call("GetExecuteResult", "insert"));

                // a rolled back insert leaves nothing
                Call("BeginTransaction", "db", "");
                Run("rolledBack", "INSERT INTO customer VALUES (2, 'Gone')");
                Call("RollbackTransaction", "db", "");
                Assert.Equal("", Call("GetLastLocalError"));

                // The count is "1" and not "2", which shows the rolled-back insert left no row.
                Run("count", "SELECT COUNT(*) FROM customer", "ExecuteScalar");
                Assert.Equal("1", Call("GetExecuteResult", "count"));

                // a scalar query with no rows completes with an empty result
                Run("none", "SELECT name FROM customer WHERE id = 0", "ExecuteScalar");
                Assert.Equal("", Call("GetExecuteResult", "none"));

                // Read answers true when it starts; whether a row was found is known only from
                // GetReadResult, after IsReadComplete turns true.
                Run("select", "SELECT name FROM customer", "ExecuteReader");
                Assert.Equal(true, Call("Read", "select"));
                WaitFor(() => (bool)Call("IsReadComplete", "select"));
                Assert.Equal(true, Call("GetReadResult", "select"));
                Assert.Equal("Acme", Call("GetString", "select", "name"));

                Call("CloseConnection", "db");
                // After CloseConnection, the state already reads closed, with no wait.
                Assert.Equal(false, Call("IsConnectionOpen", "db"));
            }
            finally
            {
                // Runs even when an assertion fails, so the throwaway database is removed on every
                // path.
                using (var admin = new MySqlConnection(connection))
                {
                    admin.Open();
                    new MySqlCommand("DROP DATABASE " + database, admin).ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void ConnectionOpenedWithATransactionNameRunsItsCommandsInIt()
        {
            var connection = Environment.GetEnvironmentVariable("CALVATRA_TEST_MYSQL");
            if (string.IsNullOrEmpty(connection))
                return;
            var settings = new MySqlConnectionStringBuilder(connection);
            var database = "calvatra_ext_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var admin = new MySqlConnection(connection))
            {
                admin.Open();
                new MySqlCommand("CREATE DATABASE " + database, admin).ExecuteNonQuery();
                // The table is made over the admin connection, so no command has run on "db"
                // before its opening transaction.
                new MySqlCommand("CREATE TABLE " + database + ".customer (id INT, name VARCHAR(40))", admin).ExecuteNonQuery();
            }

            try
            {
                Call("ClearLastLocalError");
                // The two extra arguments, an empty string and "opening", open the connection with
                // a transaction of that name already begun.
                Call("OpenConnection", "db", "mysql", settings.Server + ";Port=" + settings.Port, database, settings.UserID, settings.Password, "", "opening");
                WaitFor(() => (bool)Call("IsConnectionOpen", "db"));

                Run("inserted", "INSERT INTO customer VALUES (1, 'Acme')");
                Call("RollbackTransaction", "db", "opening");
                Assert.Equal("", Call("GetLastLocalError"));

                // A count of "0" shows the insert ran inside the opening transaction and was
                // undone by the rollback under the same name.
                Run("count", "SELECT COUNT(*) FROM customer", "ExecuteScalar");
                Assert.Equal("0", Call("GetExecuteResult", "count"));
                Call("CloseConnection", "db");
            }
            finally
            {
                using (var admin = new MySqlConnection(connection))
                {
                    admin.Open();
                    new MySqlCommand("DROP DATABASE " + database, admin).ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void UnknownConnectionKindIsKeptAsTheUsersError()
        {
            Call("ClearLastLocalError");

            // An unsupported kind does not throw. It is recorded as the user's last local error,
            // and the connection never opens.
            Call("OpenConnection", "other", "oracle", "127.0.0.1", "x", "u", "p");

            Assert.Contains("oracle Connection Type is not supported", (string)Call("GetLastLocalError"));
            Assert.Equal(false, Call("IsConnectionOpen", "other"));
        }
    }
}
