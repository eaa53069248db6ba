/*
 * Per-user error storage, MySQL command logging, a stopwatch and task-error formatting, inherited
 * by ConnectionFactory. Errors live in one list with at most one entry per user number.
 * SetLastLocalError creates that entry or appends to it, GetLastLocalError reads up to 250
 * characters of it, and ClearLastLocalError removes it. The stopwatch methods take a user, but
 * every user shares the same stopwatch instance. GetTaskExceptionMessages turns a faulted task's
 * exceptions into one message string of at most 200 characters.
 */
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;
using MySql.Data.MySqlClient;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.ExternalDatabase
{
    public class BaseMethods
    {
        private Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One stopwatch per instance; the user parameter of the methods below does not select a
        /// separate timer.
        /// </summary>
        private System.Diagnostics.Stopwatch StopWatch;

        #region SQL Utility

        /// <summary>
        /// Writes the command text at 7 spaces of indent, then each parameter on its own line at 14
        /// spaces as name=value.
        /// </summary>
        public void LogMySQLCommand(MySqlCommand cmd)
        {
            logger.Debug(new string(' ', 7) + cmd.CommandText);
            for (int N = 0; N < cmd.Parameters.Count; N++)
            {
                logger.Debug(new string(' ', 14) + cmd.Parameters[N].ParameterName + "=" + cmd.Parameters[N].Value.ToString());
            }
        }
        #endregion
        #region Error handling

        /// <summary>
        /// One ErrorInfo per user number; entries stay until ClearLastLocalError removes them.
        /// </summary>
        private List<ErrorInfo> LastError = new List<ErrorInfo>();

        #region StopWatch

        public BaseMethods()
        {
            StopWatch = new System.Diagnostics.Stopwatch();
        }

        public void StopWatchStart(IUser user)
        {
            StopWatch.Start();
        }

        public void StopWatchStop(IUser user)
        {
            StopWatch.Stop();
        }

        public void StopWatchReset(IUser user)
        {
            StopWatch.Reset();
        }

        public string StopWatchElapsedMilliseconds(IUser user)
        {
            return StopWatch.ElapsedMilliseconds.ToString();
        }

        #endregion

        /// <summary>
        /// Stores the last error in LastError if the user never removes/recalls this error memory will leak. But
        /// the reccomended method for removing errors is removed when you retrieve it in LastError
        /// </summary>
        public void SetLastLocalError(int userNumber, Exception e)
        {
            // The full exception, including its stack, is logged before the message chain is
            // flattened below.
            logger.Error(e);
            string Error = e.Message;

            // Walks down the inner exceptions, joining their messages with spaces; an outer
            // message "A" with inner "B" becomes "Error: A B".
            while (e.InnerException != null)
            {
                e = e.InnerException;
                Error += " " + e.Message;
            }

            ErrorInfo User = GetLocalErrorInfo(userNumber);
            Error = "Error: " + Error;
            if (User == null)
            {
                User = new ErrorInfo { UserNumber = userNumber };
                User.Error = Error;
                LastError.Add(User);
            }
            else
            {
                // After the loop, e is the innermost exception, so only its message is appended to
                // the existing entry.
                User.Error += " " + e.Message;
            }
        }
        /// <summary>
        /// retrieves the last error in a string
        /// </summary>
        /// <returns>The string value of the last error captured by this API</returns>
        public string GetLastLocalError(IUser user)
        {
            // Reading does not remove the entry; only ClearLastLocalError does. A user with no
            // entry gets an empty string.
            ErrorInfo Error = GetLocalErrorInfo(user.Number);
            if (Error != null)
            {
                // Caps the returned text at 250 characters; the stored text itself is left whole.
                return Error.Error.Substring(0, Math.Min(Error.Error.Length, 250));
            }

            return "";
        }

        public void ClearLastLocalError(IUser user)
        {
            ErrorInfo Error = GetLocalErrorInfo(user.Number);
            if (Error != null)
            {
                LastError.Remove(Error);
            }
        }

        private ErrorInfo GetLocalErrorInfo(int userNumber)
        {
            // Matches on user number alone, returning the first entry or null.
            return LastError.FirstOrDefault(e => e.UserNumber == userNumber);
        }

        public string GetTaskExceptionMessages(Task t)
        {
            string Messages = string.Empty;

            if (t == null)
            {
                return "Couldn't find task!";
            }

            // Only a finished task that carries an exception yields text; a running task or one
            // that succeeded gives an empty string.
            if (t.IsCompleted && t.Exception != null)
            {
                logger.Error(t.Exception);
                foreach (var ex in t.Exception.Flatten().InnerExceptions)
                {
                    // Each flattened exception contributes its innermost message followed by a
                    // space, so the text ends with a trailing space.
                    Messages += ex.GetBaseException().Message + " ";
                }

                // Math.Abs(200) is 200, so the joined messages are cut to at most 200 characters.
                return Messages.Substring(0, Math.Min(Math.Abs(200), Messages.Length));
            }

            return Messages;
        }

        #endregion
    }
}
