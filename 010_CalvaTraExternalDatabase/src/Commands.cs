/*
 * Lets each user build, run and read SQL Server or MySQL commands on connections fetched with
 * GetConnection, and read or write lines and JSON in files looked up by id through GetFile.
 * Commands sit in one shared list keyed by user number and command id; a caller creates one with
 * AddCommand, appends text and parameters, starts an Execute method, then polls IsExecuteComplete
 * or IsReadComplete before fetching results or errors. Execution and each row Read run on
 * long-running tasks, so the starting calls return at once and task status is the only sign of
 * progress. Failures go to SetLastLocalError with the user number, and the method returns false or
 * an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MySql.Data.MySqlClient;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Text;

namespace CalvaTra.ExternalDatabase
{


    /// <summary>
    /// Exported through MEF, so a composition container can supply this class to callers that
    /// import it.
    /// </summary>
    [Export]
    public class Commands : ConnectionFactory
    {
        /// <summary>
        /// Every live command for every user; a command is found by the pair (UserNumber, Id) and
        /// tied to its connection through DatabaseId.
        /// </summary>
        private List<CommandInfo> ActiveCommands = new List<CommandInfo>();

        public Commands()
        {
            // Subscribing here ensures that commands left on a connection are disposed and dropped
            // whenever that connection reports it is closing.
            ClosingConnection += Commands_ClosingDatabaseConnection;
        }

        private void Commands_ClosingDatabaseConnection(object sender, CloseConnectionEventArgs e)
        {
            try
            {
                // ToList copies the matches first, because RemoveCommand removes items from
                // ActiveCommands, and removing while enumerating the live query would throw
                // InvalidOperationException.
                foreach (var command in ActiveCommands.Where(re => re.DatabaseId == e.Connection.Id && re.UserNumber == e.Connection.UserNumber).ToList())
                {
                    RemoveCommand(command);
                }
            }
            catch (Exception ex)
            {
                // An error raised while tearing down commands is recorded for the connection's
                // user rather than allowed to escape the close event.
                SetLastLocalError(e.Connection.UserNumber, ex);
            }
        }

        public string TestDLL()
        {
            // Returns a fixed text so a caller can check that this component answers at all.
            return "Communication Succeeded with ExternalDatabase Controller!";
        }

        #region Commands
        public bool AddCommand(IUser user, string id, string cmdText, string connectionId)
        {
            try
            {
                // Reusing an id replaces the old command, disposing it first, so each user has at
                // most one command per id.
                var command = GetActiveCommand(user.Number, id);
                var connection = GetConnection(connectionId, user.Number);
                if (command != null)
                {
                    RemoveCommand(command);
                }

                // The command remembers its connection id and user so the close handler can later
                // find it.
                command = new CommandInfo { Id = id, DatabaseId = connectionId, UserNumber = user.Number };

                // Type chooses the provider. SqlCon and MySqlCon are tasks, and Result waits until
                // the connection is available. If a transaction is open on the connection, the
                // command joins it.
                if (connection.Type == "sql")
                {
                    if (connection.SQLTrans == null)
                    {
                        command.SQLCommand = new SqlCommand(cmdText, connection.SqlCon.Result);
                    }
                    else
                    {
                        command.SQLCommand = new SqlCommand(cmdText, connection.SqlCon.Result, connection.SQLTrans);
                    }
                }
                else if (connection.Type == "mysql")
                {
                    if (connection.MySQLTrans == null)
                    {
                        command.MySQLCommand = new MySqlCommand(cmdText, connection.MySqlCon.Result);
                    }
                    else
                    {
                        command.MySQLCommand = new MySqlCommand(cmdText, connection.MySqlCon.Result, connection.MySQLTrans);
                    }
                }

                // If Type is neither "sql" nor "mysql", the command is still stored but has no
                // provider command, so later Execute calls reject it.
                ActiveCommands.Add(command);
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool AddCmdText(IUser user, string id, string cmdText)
        {
            try
            {
                var command = GetActiveCommand(user.Number, id);
                // Each command method below fails with false, and records the error, when the id
                // is unknown for this user.
                if (command == null) { throw (new Exception("Couldn't find command " + id)); }
                if (command.SQLCommand != null)
                {
                    // Text is appended, not replaced, so a long statement can be built over
                    // several calls; for example "SELECT *" then " FROM t" gives "SELECT * FROM
                    // t".
                    command.SQLCommand.CommandText = command.SQLCommand.CommandText + cmdText;
                }
                else if (command.MySQLCommand != null)
                {
                    command.MySQLCommand.CommandText = command.MySQLCommand.CommandText + cmdText;
                }
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool AddCmdParam(IUser user, string id, string param, string value = null)
        {
            try
            {
                var command = GetActiveCommand(user.Number, id);
                if (command == null) { throw (new Exception("Couldn't find command " + id)); }
                if (command.SQLCommand != null)
                {
                    // A null value is stored as DBNull.Value so the parameter is sent as SQL NULL.
                    if (value == null)
                    {
                        command.SQLCommand.Parameters.AddWithValue(param, DBNull.Value);
                    }
                    else
                    {
                        command.SQLCommand.Parameters.AddWithValue(param, value);
                    }
                }
                else if (command.MySQLCommand != null)
                {
                    if (value == null)
                    {
                        command.MySQLCommand.Parameters.AddWithValue(param, DBNull.Value);
                    }
                    else
                    {
                        command.MySQLCommand.Parameters.AddWithValue(param, value);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool SetCmdParam(IUser user, string id, string param, string value = null)
        {
            try
            {
                // Changes the value of a parameter already added with AddCmdParam; the name
                // indexer throws when the name was never added, so the method returns false.
                var command = GetActiveCommand(user.Number, id);
                if (command == null) { throw (new Exception("Couldn't find command " + id)); }
                if (command.SQLCommand != null)
                {
                    if (value == null)
                    {
                        command.SQLCommand.Parameters[param].Value = DBNull.Value;
                    }
                    else
                    {
                        command.SQLCommand.Parameters[param].Value = value;
                    }
                }
                else if (command.MySQLCommand != null)
                {
                    if (value == null)
                    {
                        command.MySQLCommand.Parameters[param].Value = DBNull.Value;
                    }
                    else
                    {
                        command.MySQLCommand.Parameters[param].Value = value;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool ExecuteScalar(IUser user, string commandId)
        {
            try
            {
                var command = GetActiveCommand(user.Number, commandId);
                if (command == null) { throw (new Exception("Couldn't find command " + commandId)); }
                if (command.SQLCommand != null)
                {
                    // Runs on a long-running task and stores the first column of the first row as
                    // text. A null result becomes an empty string, so GetExecuteResult cannot tell
                    // "no row" from an empty value.
                    command.DataResult = Task.Factory.StartNew(() => { return command.SQLCommand.ExecuteScalar()?.ToString() ?? string.Empty; }, TaskCreationOptions.LongRunning);
                }
                else if (command.MySQLCommand != null)
                {
                    command.DataResult = Task.Factory.StartNew(() => { return command.MySQLCommand.ExecuteScalar()?.ToString() ?? string.Empty; }, TaskCreationOptions.LongRunning);
                }
                else
                {
                    // Reached when AddCommand stored a command with no provider command.
                    throw new InvalidProgramException("No valid command with Id " + commandId);
                }
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool ExecuteNonQuery(IUser user, string commandId)
        {
            try
            {
                var command = GetActiveCommand(user.Number, commandId);
                if (command == null) { throw (new Exception("Couldn't find command " + commandId)); }
                if (command.SQLCommand != null)
                {
                    // DataResult receives the affected-row count as a string, for example "3"
                    // after an UPDATE that touched three rows.
                    command.DataResult = Task.Factory.StartNew(() => { return command.SQLCommand.ExecuteNonQuery().ToString(); }, TaskCreationOptions.LongRunning);
                }
                else if (command.MySQLCommand != null)
                {
                    // Only the MySQL path is passed to LogMySQLCommand before it runs.
                    LogMySQLCommand(command.MySQLCommand);
                    command.DataResult = Task.Factory.StartNew(() => { return command.MySQLCommand.ExecuteNonQuery().ToString(); }, TaskCreationOptions.LongRunning);
                }
                else
                {
                    throw new InvalidProgramException("No valid command with Id " + commandId);
                }
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }

        }

        public bool ExecuteReader(IUser user, string commandId)
        {
            try
            {
                var command = GetActiveCommand(user.Number, commandId);
                if (command == null) { throw (new Exception("Couldn't find command " + commandId)); }
                if (command.SQLCommand != null)
                {
                    // The reader is created on its own task and stored in SQLReader, not
                    // DataResult, so GetExecuteResult stays empty for reader commands; rows are
                    // fetched with Read and GetString.
                    command.SQLReader = Task<SqlDataReader>.Factory.StartNew(() => { return command.SQLCommand.ExecuteReader(); }, TaskCreationOptions.LongRunning);
                }
                else if (command.MySQLCommand != null)
                {
                    command.MySQLReader = Task<MySqlDataReader>.Factory.StartNew(() => { return command.MySQLCommand.ExecuteReader(); }, TaskCreationOptions.LongRunning);
                }
                else
                {
                    throw new InvalidProgramException("No valid command with Id " + commandId);
                }
                return true;
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool IsExecuteComplete(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            if (command == null) { return false; }
            // FindExecuteTask picks whichever execute task this command holds. A task that faulted
            // or was cancelled also reports false here, so a poller should check GetExecuteError
            // as well.
            var task = command.FindExecuteTask();
            if (task == null) { return false; }
            return task.Status == TaskStatus.RanToCompletion;
        }

        public string GetExecuteResult(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            // Returns empty while the task is still running, or after it failed, so callers must
            // confirm completion before trusting an empty result.
            if (command == null || command.DataResult == null || command.DataResult.Status != TaskStatus.RanToCompletion)
            {
                return string.Empty;
            }
            return command.DataResult.Result;
        }

        public string GetExecuteError(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            if (command == null) { return commandId + " is not a valid command!"; }
            var task = command.FindExecuteTask();
            if (task == null) { return commandId + " was never executed!"; }
            // The error text comes from the task through GetTaskExceptionMessages once an execute
            // task exists.
            return GetTaskExceptionMessages(task);
        }

        public bool Read(IUser user, string commandId)
        {
            try
            {
                var command = GetActiveCommand(user.Number, commandId);
                if (command == null) { throw (new Exception("Couldn't find command " + commandId)); }
                // Reading SQLReader.Result blocks until the reader task finishes. If that task
                // failed, Result throws, and the catch records the failure and returns false.
                if (command.SQLReader != null && command.SQLReader.Result != null)
                {
                    // Each call starts a new task and replaces ReadResult, so the previous row
                    // result is lost. Starting Read again before the last one completes would run
                    // two Read calls on the same reader.
                    command.ReadResult = Task<bool>.Factory.StartNew(() => { return command.SQLReader.Result.Read(); }, TaskCreationOptions.LongRunning);
                    return true;
                }
                else if (command.MySQLReader != null && command.MySQLReader.Result != null)
                {
                    command.ReadResult = Task<bool>.Factory.StartNew(() => { return command.MySQLReader.Result.Read(); }, TaskCreationOptions.LongRunning);
                    return true;
                }
                else
                {
                    throw (new Exception("No valid reader executed for command " + commandId));
                }
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool IsReadComplete(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            if (command == null || command.ReadResult == null) { return false; }
            // True only after the latest Read task ran to completion, whether or not it found a
            // row.
            return command.ReadResult.Status == TaskStatus.RanToCompletion;
        }

        public bool GetReadResult(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            // False here means "no row", "not finished" or "failed" alike, so IsReadComplete and
            // GetReadError are needed to tell these apart.
            if (command == null || command.ReadResult == null || command.ReadResult.Status != TaskStatus.RanToCompletion)
            {
                return false;
            }
            return command.ReadResult.Result;
        }

        public string GetReadError(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            if (command == null) { return commandId + " is not a valid command!"; }
            // Separates "never read" from a read whose task holds exception messages.
            if (command.ReadResult == null) { return commandId + " never had a read command!"; }
            return GetTaskExceptionMessages(command.ReadResult);
        }

        /// <summary>
        /// Gets a column value by name from the row the reader is currently on, so a Read must have
        /// completed with true first. An unknown command gives "" without recording an error.
        /// </summary>
        public string GetString(IUser user, string commandId, string column)
        {
            try
            {
                var command = GetActiveCommand(user.Number, commandId);
                if (command != null)
                {
                    if (command.SQLReader != null && command.SQLReader.Result != null)
                    {
                        // Binary SQL Server values are shown as 16 hex digits. On a little-endian
                        // machine, the bytes 00 00 00 00 00 00 07 D1 are reversed and read as
                        // 0x7D1, giving "0x00000000000007D1". ToInt64 reads the first eight
                        // reversed bytes, so an array shorter than eight bytes throws and the
                        // method returns "".
                        if (command.SQLReader.Result[column].GetType() == typeof(byte[]))
                        {
                            var returnvalue = "0x";
                            var val = BitConverter.ToInt64(((byte[])command.SQLReader.Result[column]).Reverse().ToArray(), 0);
                            return returnvalue + val.ToString("X").PadLeft(16, '0');
                        }
                        return command.SQLReader.Result[column].ToString();
                    }
                    else if (command.MySQLReader != null && command.MySQLReader.Result != null)
                    {
                        // MySQL values have no binary special case and are always returned through
                        // ToString.
                        return command.MySQLReader.Result[column].ToString();
                    }
                }
                return "";
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return "";
            }
        }

        /// <summary>
        /// Public removal by id; an unknown id is ignored without recording an error.
        /// </summary>
        public void RemoveCommand(IUser user, string commandId)
        {
            var command = GetActiveCommand(user.Number, commandId);
            if (command != null)
            {
                RemoveCommand(command);
            }
        }

        private void RemoveCommand(CommandInfo command)
        {
            try
            {
                if (command.SQLCommand != null)
                {
                    // A SQL reader is cancelled before it is closed, so Close does not have to
                    // read the rows still pending. SQLReader.Result waits if the reader task is
                    // still running.
                    if (command.SQLReader != null)
                    {
                        command.SQLCommand.Cancel();
                        if (command.SQLReader.Result != null)
                        {
                            command.SQLReader.Result.Close();
                        }
                    }
                    command.SQLCommand.Dispose();
                }
                else if (command.MySQLCommand != null)
                {
                    if (command.MySQLReader != null && command.MySQLReader.Result != null)
                    {
                        command.MySQLReader.Result.Close();
                    }
                    // If the command has neither provider command, nothing is disposed, but the
                    // finally block still removes it from the list.
                    command.MySQLCommand.Dispose();
                }
            }
            catch (Exception e)
            {
                SetLastLocalError(command.UserNumber, e);
            }
            finally
            {
                // In finally so the command always leaves ActiveCommands, even when cancel, close
                // or dispose throws.
                this.ActiveCommands.Remove(command);
            }
        }

        private CommandInfo GetActiveCommand(int userNumber, string id)
        {
            // Ids are compared exactly, including case. The user number keeps one user from
            // reaching another user's command with the same id.
            return ActiveCommands.FirstOrDefault(re => re.Id == id && re.UserNumber == userNumber);
        }

        #endregion

        #region File

        public void SetMaxLineLength(IUser user, string id, string length)
        {
            try
            {
                // The text is parsed with Convert.ToInt32, so "80" sets 80. Non-numeric text, or a
                // failed file lookup, is recorded through SetLastLocalError instead of being
                // thrown.
                GetFile(user.Number, id).MaxLineLength = Convert.ToInt32(length);
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
            }
        }

        public void SetMaxLineLength(IUser user, string id, int length)
        {
            try
            {
                GetFile(user.Number, id).MaxLineLength = (length);
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
            }
        }

        public bool ReadLine(IUser user, string fileId, string delimiter = null)
        {
            try
            {
                var file = GetFile(user.Number, fileId);
                if (file != null)
                {
                    if (file.Reader != null)
                    {
                        // At end of stream the file is closed through CloseFile and false is
                        // returned, which a caller can use as the end of a read loop.
                        if (file.Reader.EndOfStream)
                        {
                            CloseFile(file);
                            return false;
                        }
                        // With a delimiter, the line is split into Fields and Line is cleared, so
                        // only GetColumn works on it. Without one, Line holds the raw text for
                        // GetChunk and Fields is cleared.
                        if (delimiter != null)
                        {
                            file.Line = null;
                            if (delimiter == ",")
                            {
                                // A comma delimiter uses SplitCSV so quoted commas stay inside a
                                // field. SplitCSV is lazy, so an unterminated quote only throws
                                // while the List is filled, and the catch below records it.
                                file.Fields = new List<string>(SplitCSV(file.Reader.ReadLine()));
                            }
                            else
                            {
                                // Other delimiters split literally with no quote handling, and
                                // empty fields are kept; "a||b" with "|" gives "a", "", "b".
                                file.Fields = new List<string>(file.Reader.ReadLine().Split(new[] { delimiter }, StringSplitOptions.None).ToList());
                            }
                        }
                        else
                        {
                            file.Line = file.Reader.ReadLine();
                            file.Fields = null;
                        }
                    }
                    else
                    {
                        throw (new Exception("File isn't in read mode!"));
                    }
                    return true;
                }
                throw (new Exception("Invalid file id!"));
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        public bool ReadFileAsJSON(IUser user, string fileId)
        {
            try
            {
                var file = GetFile(user.Number, fileId);
                if (file != null)
                {
                    if (file.Reader != null)
                    {
                        // JToken.ReadFrom loads the whole remaining stream into Token. Disposing
                        // the JsonTextReader also closes file.Reader by default, so the file
                        // cannot be read line by line afterwards.
                        using (JsonTextReader jsonReader = new JsonTextReader(file.Reader))
                        {
                            file.Token = JToken.ReadFrom(jsonReader);
                        }
                    }
                    else
                    {
                        throw (new Exception("File isn't in read mode!"));
                    }
                    return true;
                }
                throw (new Exception("Invalid file id!"));
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        /// <summary>
        /// Walks the text one character at a time, toggling a quoted flag on each double quote.
        /// Commas end a field only outside quotes, and quote characters themselves are dropped. For
        /// example, a,"b,c",d yields "a", "b,c", "d". A doubled quote toggles twice and adds
        /// nothing, so "x""y" yields xy. An empty string yields one empty field.
        /// </summary>
        public static IEnumerable<string> SplitCSV(string csvString)
        {
            var sb = new StringBuilder();
            bool quoted = false;

            foreach (char c in csvString)
            {
                if (quoted)
                {
                    if (c == '"')
                        quoted = false;
                    else
                        sb.Append(c);
                }
                else
                {
                    if (c == '"')
                        quoted = true;
                    else if (c == ',')
                    {
                        yield return sb.ToString();
                        sb.Length = 0;
                    }
                    else
                        sb.Append(c);
                }
            }
            // A line that ends while still inside quotes is rejected rather than returned as a
            // partial field.
            if (quoted)
                throw new ArgumentException("Unterminated quotation mark.", nameof(csvString));

            yield return sb.ToString();
        }

        /// <summary>
        /// Hands out Line in pieces of at most MaxLineLength characters, returning true while more
        /// text remains. With length 4 and "abcdefghij", successive calls give "abcd" (true),
        /// "efgh" (true), then "ij" (false).
        /// </summary>
        public bool GetChunk(IUser user, string fileId, ref string data)
        {
            try
            {
                var file = GetFile(user.Number, fileId);
                if (file != null)
                {
                    var stillLine = false;
                    if (file.Line == null)
                    {
                        // Line is null after a delimited ReadLine, so the fields must be read with
                        // GetColumn instead.
                        throw (new Exception("Use GetColumn instead!"));
                    }
                    if (file.Line.Length > file.MaxLineLength)
                    {

                        data = file.Line.Substring(0, file.MaxLineLength);
                        file.Line = file.Line.Substring(file.MaxLineLength);
                        stillLine = true;
                    }
                    else
                    {
                        data = file.Line;
                        // Line is set to "" rather than null, so a further call returns "" and
                        // false instead of the GetColumn error.
                        file.Line = "";
                    }
                    return stillLine;
                }
                throw (new Exception("Invalid file id!"));
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                data = "";
                return false;
            }
        }

        /// <summary>
        /// Reads a value from the JSON loaded by ReadFileAsJSON. The key is a JSON path passed to
        /// SelectToken, and the value can optionally be formatted with stringFormat and, for dates,
        /// parsed first according to dataType.
        /// </summary>
        public bool GetToken(IUser user, string fileId, string key, ref string data, string stringFormat = "", string dataType = "")
        {
            try
            {
                var file = GetFile(user.Number, fileId);
                if (file != null)
                {
                    if (file.Token == null)
                    {
                        throw (new Exception("File wasn't read using ReadFileAsJSON command!"));
                    }
                    if (string.IsNullOrWhiteSpace(stringFormat))
                    {
                        // SelectToken returns null for a missing path, which becomes "". A path
                        // that points to an object or array cannot be cast to string, so the error
                        // is recorded and the method returns false.
                        data = ((string)file.Token.SelectToken(key)) ?? string.Empty;
                    }
                    else
                    {
                        var theValue = file.Token.SelectToken(key);
                        if (string.IsNullOrWhiteSpace(dataType))
                        {
                            // The JToken itself is the format argument, for example "{0}" with the
                            // token's text.
                            data = string.Format(stringFormat, file.Token.SelectToken(key)) ?? string.Empty;
                        }
                        else
                        {
                            // dataType is compared in lower case, so "Date" and "DATE" work. It is
                            // the only type handled; any other name fails with an
                            // ArgumentException.
                            switch (dataType.ToLower())
                            {
                                case "date":
                                    DateTime theDate = new DateTime();
                                    // A missing path leaves theValue null, so ToString throws; the
                                    // catch then records the error and returns false.
                                    if (!DateTime.TryParse(theValue.ToString(), out theDate))
                                    {
                                        throw new ArgumentException("Couldn't parse string as Date");
                                    }
                                    data = string.Format(stringFormat, theDate);
                                    break;
                                default:
                                    throw new ArgumentException(dataType + " isn't a valid type");
                            }
                        }
                    }
                    return true;
                }
                throw (new Exception("Invalid file id!"));
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                data = "";
                return false;
            }
        }

        /// <summary>
        /// column is a zero-based index passed as text. With three fields, "2" returns the last
        /// field and "3" fails as an invalid column.
        /// </summary>
        public string GetColumn(IUser user, string fileId, string column)
        {
            try
            {
                var file = GetFile(user.Number, fileId);
                if (file != null)
                {
                    if (file.Fields == null)
                    {
                        throw (new Exception("Use GetChunk instead!"));
                    }
                    // This checks only the upper bound. A negative index such as "-1" passes here,
                    // then the list indexer throws, and the catch returns "".
                    if (file.Fields.Count() - 1 < Convert.ToInt32(column))
                    {
                        throw (new Exception("Invalid column!"));
                    }
                    return file.Fields[Convert.ToInt32(column)];
                }
                throw (new Exception("Invalid file id!"));
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return "";
            }
        }

        /// <summary>
        /// Writes data plus a line terminator through the file's Writer. A file opened for reading
        /// has no Writer and fails with an error instead.
        /// </summary>
        public bool WriteLine(IUser user, string fileId, string data)
        {
            try
            {
                var file = GetFile(user.Number, fileId);
                if (file != null)
                {
                    if (file.Writer != null)
                    {
                        file.Writer.WriteLine(data);
                    }
                    else
                    {
                        throw (new Exception("File isn't in write mode!"));
                    }
                    return true;
                }
                throw (new Exception("Invalid file id!"));
            }
            catch (Exception e)
            {
                SetLastLocalError(user.Number, e);
                return false;
            }
        }

        #endregion
    }
}
