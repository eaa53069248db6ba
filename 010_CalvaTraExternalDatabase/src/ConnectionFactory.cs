/*
 * MEF-exported plug-in that keeps named SQL Server and MySQL connections and named file streams
 * for each user, keyed by id plus user number. OpenConnection records a ConnectionInfo and starts
 * a long-running task that opens the connection. When a transaction name was given, that task also
 * begins a transaction. Callers later poll IsConnectionOpen or GetOpenError. The transaction
 * methods and CloseConnection look up the entry and work on the connection held in the task's
 * Result. Failures are not thrown back to callers; they are stored per user through
 * SetLastLocalError. Files open in one of three modes and are wrapped in a reader or a writer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using CalvaTra.Server.Attributes;
using NLog;

namespace CalvaTra.ExternalDatabase
{
    [Export(typeof(IPlugIn))]
    [PlugInCategory("N")]
    [Guid("C87A6640-3B37-47C2-B12C-6ED4be7C1E0B")]
    public class ConnectionFactory : BaseMethods, IPlugIn
    {
        #region variables

        /// <summary>
        /// Entries are found through GetConnection by id and user number, and the first match wins.
        /// </summary>
        private List<ConnectionInfo> ActiveDatabaseConnections = new List<ConnectionInfo>();
        /// <summary>
        /// File entries, found through GetFile by id and user number.
        /// </summary>
        private List<FileInfo> ActiveFiles = new List<FileInfo>();
        /// <summary>
        /// Static logger for this class's own catch blocks; the inherited methods use the base
        /// class's logger.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Events

        /// <summary>
        /// Raised by CloseConnection before the connection is closed, so handlers still see the
        /// entry and its open connection.
        /// </summary>
        public event EventHandler<CloseConnectionEventArgs> ClosingConnection;

        #endregion

        #region Sql Utility

        /// <summary>
        /// type is matched case-insensitively and must be "sql" or "mysql". The isolation-level
        /// text is lowercased so BeginTransaction can match it. The method returns nothing, so
        /// failures reach callers only through GetLastLocalError or GetOpenError.
        /// </summary>
        public void OpenConnection(IUser user, string id, string type, string server, string database, string userid, string password, string charSet = "", string transName = "", string transIsolationLevel = "")
        {
            // Only setup failures are caught here; a failure while the connection is actually
            // opening happens inside the task and is read later through GetOpenError.
            try
            {
                ConnectionInfo ConInfo = GetConnection(id, user.Number);
                // An existing entry under this id is closed, which raises ClosingConnection and
                // removes it from the list; the same object is then refilled and added again.
                if (ConInfo != null)
                {
                    CloseConnection(user, id);
                }
                else
                {
                    ConInfo = new ConnectionInfo();
                }

                ConInfo.Id = id;
                ConInfo.UserNumber = user.Number;
                ConInfo.Type = type.ToLower();
                ConInfo.Server = server;
                ConInfo.Database = database;
                ConInfo.UserId = userid;
                ConInfo.Password = password;
                ConInfo.CharacterSet = charSet;
                ConInfo.TransName = transName;
                ConInfo.TransIsolationLevel = transIsolationLevel.ToLower();

                switch(ConInfo.Type)
                {
                    case "sql":
                        // The task is created unstarted and runs OpenSQLConnection once started
                        // below; LongRunning asks the scheduler for a dedicated thread, since
                        // opening can block for up to the connection timeout.
                        ConInfo.SqlCon = new Task<SqlConnection>(() => { return OpenSQLConnection(user, ConInfo); }, TaskCreationOptions.LongRunning);
                        break;
                    case "mysql":
                        ConInfo.MySqlCon = new Task<MySqlConnection>(() => { return OpenMySQLConnection(user, ConInfo); }, TaskCreationOptions.LongRunning);
                        break;
                    default:
                        // Caught below and stored as the user's error; no entry is added for an
                        // unsupported type.
                        throw new ArgumentOutOfRangeException(type + " Connection Type is not supported.");
                }

                ActiveDatabaseConnections.Add(ConInfo);
                // started once listed and set, so that the transaction begun while opening finds them
                (ConInfo.Type == "sql" ? (Task)ConInfo.SqlCon : ConInfo.MySqlCon).Start();
            }
            catch (Exception e)
            {
                // Logged here and also stored per user, so callers can read it back with
                // GetLastLocalError.
                logger.Error(e, e.Message);
                SetLastLocalError(user.Number, e);
            }
        }

        /// <summary>
        /// True only when the opening task finished successfully and its connection reports Open.
        /// An unknown id, a task still running and a faulted task all give false.
        /// </summary>
        public bool IsConnectionOpen(IUser user, string id)
        {
            ConnectionInfo ConInfo = GetConnection(id, user.Number);
            if (ConInfo == null)
            {
                return false;
            }
            switch (ConInfo.Type)
            {
                case "sql":
                    // Checking Status first keeps Result from blocking on a task still opening, or
                    // throwing for one that faulted.
                    if (ConInfo.SqlCon.Status == TaskStatus.RanToCompletion && ConInfo.SqlCon.Result != null)
                    {
                        return (ConInfo.SqlCon.Result.State == ConnectionState.Open);
                    }
                    break;
                case "mysql":
                    if (ConInfo.MySqlCon.Status == TaskStatus.RanToCompletion && ConInfo.MySqlCon.Result != null)
                    {
                        return (ConInfo.MySqlCon.Result.State == ConnectionState.Open);
                    }
                    break;
                default:
                    return false;

            }
            return false;
        }

        /// <summary>
        /// Returns the opening task's flattened exception text: empty while it runs or after it
        /// succeeds, and a message instead of an error for an unknown id.
        /// </summary>
        public string GetOpenError(IUser user, string id)
        {
            ConnectionInfo ConInfo = GetConnection(id, user.Number);
            if (ConInfo == null)
            {
                return id + " is an invalid connection ID!";
            }

            switch (ConInfo.Type)
            {
                case "sql":
                    return GetTaskExceptionMessages(ConInfo.SqlCon);
                case "mysql":
                    return GetTaskExceptionMessages(ConInfo.MySqlCon);
                default:
                    return "Invalid connection type";
            }
        }

        /// <summary>
        /// Handlers run first, then the provider connection is closed and the entry removed. A
        /// missing entry is ignored quietly.
        /// </summary>
        public void CloseConnection(IUser user, string id)
        {
            try
            {
                ConnectionInfo ConInfo = GetConnection(id, user.Number);

                if (ConInfo == null)
                {
                    return;
                }

                if (ClosingConnection != null)
                {
                    ClosingConnection(this, new CloseConnectionEventArgs { Connection = ConInfo });
                }

                switch (ConInfo.Type)
                {
                    case "sql":
                        // Result waits for the opening task if it is still running. If that task
                        // faulted, Result throws, the entry stays listed, and the exception
                        // becomes the user's error.
                        ConInfo.SqlCon.Result.Close();
                        break;
                    case "mysql":
                        ConInfo.MySqlCon.Result.Close();
                        break;
                }
                ActiveDatabaseConnections.Remove(ConInfo);
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
            }
        }

        /// <summary>
        /// Uses the isolation level and name stored on the entry. A level text matching none of the
        /// cases, empty included, falls to the provider's default BeginTransaction. A missing entry
        /// throws a NullReferenceException, which is stored like any other failure.
        /// </summary>
        public void BeginTransaction(IUser user, string id, string transName)
        {
            try
            {
                ConnectionInfo ConInfo = GetConnection(id, user.Number);

                switch (ConInfo.Type)
                {
                    case "sql":
                        // Example: TransIsolationLevel "ReadCommitted" lowers to "readcommitted"
                        // and begins an IsolationLevel.ReadCommitted transaction named by
                        // TransName.
                        switch (ConInfo.TransIsolationLevel.ToLower())
                        {
                            case "chaos":
                                // When called from outside the opening task, Result blocks until
                                // the connection has finished opening.
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(IsolationLevel.Chaos, ConInfo.TransName);
                                break;
                            case "readcommitted":
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(IsolationLevel.ReadCommitted, ConInfo.TransName);
                                break;
                            case "readuncommitted":
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(IsolationLevel.ReadUncommitted, ConInfo.TransName);
                                break;
                            case "repeatableread":
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(IsolationLevel.RepeatableRead, ConInfo.TransName);
                                break;
                            case "serializable":
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(IsolationLevel.Serializable, ConInfo.TransName);
                                break;
                            case "snapshot":
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(IsolationLevel.Snapshot, ConInfo.TransName);
                                break;
                            default:
                                ConInfo.SQLTrans = ConInfo.SqlCon.Result.BeginTransaction(ConInfo.TransName);
                                break;
                        }
                        break;
                    case "mysql":
                        switch (ConInfo.TransIsolationLevel.ToLower())
                        {
                            case "chaos":
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction(IsolationLevel.Chaos, "");
                                break;
                            case "readcommitted":
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction(IsolationLevel.ReadCommitted, "");
                                break;
                            case "readuncommitted":
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction(IsolationLevel.ReadUncommitted, "");
                                break;
                            case "repeatableread":
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction(IsolationLevel.RepeatableRead, "");
                                break;
                            case "serializable":
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction(IsolationLevel.Serializable, "");
                                break;
                            case "snapshot":
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction(IsolationLevel.Snapshot, "");
                                break;
                            default:
                                ConInfo.MySQLTrans = ConInfo.MySqlCon.Result.BeginTransaction();
                                break;
                        }
                        break;
                    default:
                        // Unreachable through OpenConnection, which only lists "sql" and "mysql"
                        // entries, but kept so any other type is reported.
                        throw new ArgumentOutOfRangeException(ConInfo.Type + " Connection Type does not support transactions.");
                }
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
            }
        }

        /// <summary>
        /// Commits the transaction that BeginTransaction stored on the entry. If none was begun,
        /// the null reference throws and is stored as the user's error.
        /// </summary>
        public void CommitTransaction(IUser user, string id, string transName)
        {
            try
            {
                ConnectionInfo ConInfo = GetConnection(id, user.Number);
                switch (ConInfo.Type)
                {
                    case "sql":
                        ConInfo.SQLTrans.Commit();
                        break;
                    case "mysql":
                        ConInfo.MySQLTrans.Commit();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(ConInfo.Type + " Connection Type does not support transactions.");
                }
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
            }
        }

        /// <summary>
        /// Rolls back the stored transaction; like commit, a missing entry or missing transaction
        /// ends up as the user's stored error.
        /// </summary>
        public void RollbackTransaction(IUser user, string id, string transName)
        {
            try
            {
                ConnectionInfo ConInfo = GetConnection(id, user.Number);

                switch (ConInfo.Type)
                {
                    case "sql":
                        ConInfo.SQLTrans.Rollback();
                        break;
                    case "mysql":
                        ConInfo.MySQLTrans.Rollback();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(ConInfo.Type + " Connection Type does not support transactions.");
                }
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
            }
        }

        /// <summary>
        /// Both keys must match; the id uses ordinal, case-sensitive string equality. Returns null
        /// when nothing matches.
        /// </summary>
        public ConnectionInfo GetConnection(string id, int userNumber)
        {
            return ActiveDatabaseConnections.FirstOrDefault(da => da.Id == id && da.UserNumber == userNumber);
        }

        /// <summary>
        /// Runs inside the opening task, so any exception thrown here faults that task and is later
        /// reported by GetOpenError.
        /// </summary>
        private SqlConnection OpenSQLConnection(IUser user, ConnectionInfo server)
        {
            // Credentials are passed explicitly with integrated security off. The 10-second
            // connection timeout bounds how long the opening task can wait on an unreachable
            // server, and multiple active result sets are enabled.
            string ConnectionString = string.Format("Server={0};Database={1};User Id={2};Password={3};integrated security=false;Connection Timeout=10;multipleactiveresultsets=True;App=EntityFramework",
                                         server.Server, server.Database, server.UserId, server.Password);

            if (!string.IsNullOrWhiteSpace(server.CharacterSet))
            {
                ConnectionString += "CharacterSet=" + server.CharacterSet + ";";
            }

                SqlConnection con = new SqlConnection(ConnectionString);

                con.Open();

            // A transaction begins at open only when OpenConnection got a non-blank transName;
            // otherwise callers start one later with BeginTransaction.
            if (!string.IsNullOrWhiteSpace(server.TransName))
            {
                server.SqlCon = Task.FromResult(con); // BeginTransaction reads the connection here; the task opening it has not ended
                // BeginTransaction catches its own failures and stores them, so a failed
                // transaction still returns an open connection and a successfully completed task.
                BeginTransaction(user, server.Id, server.TransName);
            }
            return con;
        }

        private MySqlConnection OpenMySQLConnection(IUser user, ConnectionInfo server)
        {
            // MySQL uses the Uid and Pwd keys with the same 10-second connection timeout.
            string ConnectionString = string.Format("Server={0};Database={1};Uid={2};Pwd={3};Connection Timeout=10;",
                                       server.Server, server.Database, server.UserId, server.Password);

            if (!string.IsNullOrWhiteSpace(server.CharacterSet))
            {
                // Example: charSet "utf8" adds "CharSet=utf8;" after the base string's trailing
                // semicolon.
                ConnectionString += "CharSet=" + server.CharacterSet + ";";
            }

                MySqlConnection con = new MySqlConnection(ConnectionString);

                con.Open();


                if (!string.IsNullOrWhiteSpace(server.TransName))
                {
                    server.MySqlCon = Task.FromResult(con); // BeginTransaction reads the connection here; the task opening it has not ended
                    // As on the SQL Server path, a failed transaction is stored as the user's
                    // error, and the connection is still returned.
                    BeginTransaction(user, server.Id, server.TransName);
                }
                return con;
        }

        #endregion

        #region file sytem
        /// <summary>
        /// Opens a file for reading or writing by passing in a filepath
        /// </summary>
        /// <param name="file">Filepath not string reader or writer</param>
        /// <returns>True if sucessfull, false if unsucessfull</returns>
        public bool OpenFile(IUser user, string id, string file, string accessMode)
        {
            try
            {
                // An existing file under this id for the user is closed and removed first, so
                // reopening replaces it.
                FileInfo FileObject = GetFile(user.Number, id);

                if (FileObject != null)
                {
                    CloseFile(FileObject);
                }

                FileObject = new FileInfo();

                FileObject.Id = id;
                FileObject.UserNumber = user.Number;

                //true is write and false is read
                bool accessType;

                // accessMode is matched case-sensitively. "Append" and "Create" get a writer and
                // "Open" gets a reader. Any other text throws, so the error is stored and false is
                // returned.
                switch (accessMode)
                {
                    case "Append":
                        // Append creates the file if it is missing and writes at its end; Create
                        // truncates an existing file; Open throws if the file does not exist.
                        FileObject.FileStream = new System.IO.FileStream(file, System.IO.FileMode.Append);
                        accessType = true;
                        break;
                    case "Create":
                        FileObject.FileStream = new System.IO.FileStream(file, System.IO.FileMode.Create);
                        accessType = true;
                        break;
                    case "Open":
                        FileObject.FileStream = new System.IO.FileStream(file, System.IO.FileMode.Open);
                        accessType = false;
                        break;
                    default:
                        throw new Exception("Invalid access mode!");
                }

                if (accessType)
                {
                    FileObject.Writer = new System.IO.StreamWriter(FileObject.FileStream);
                }
                else
                {
                    FileObject.Reader = new System.IO.StreamReader(FileObject.FileStream);
                }

                // The entry is listed only after the stream and its reader or writer exist, so a
                // failed open leaves no list entry.
                ActiveFiles.Add(FileObject);

                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        /// <summary>
        /// The parameters come in the order userNumber then id, the reverse of GetConnection.
        /// Returns null when nothing matches.
        /// </summary>
        public FileInfo GetFile(int userNumber, string id)
        {
            return ActiveFiles.FirstOrDefault(re => re.Id == id && re.UserNumber == userNumber);
        }

        /// <summary>
        /// Returns true even when no file with this id is open; false only when closing throws.
        /// </summary>
        public bool CloseFile(IUser user, string id)
        {
            try
            {
                FileInfo FileObject = GetFile(user.Number, id);

                if (FileObject != null)
                {
                    CloseFile(FileObject);
                }
            return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        /// <summary>
        /// The writer is flushed and closed, or else the reader is closed, and then the entry
        /// leaves the list. A null entry does nothing.
        /// </summary>
        public void CloseFile(FileInfo f)
        {
            if (f == null)
            {
                return;
            }

            if (f.Writer != null)
            {
                f.Writer.Flush();
                // Closing the writer or reader also closes the FileStream beneath it.
                f.Writer.Close();
            }
            else if (f.Reader != null)
            {
                f.Reader.Close();
            }

            ActiveFiles.Remove(f);
            f = null;
        }

        #endregion
    }
}
