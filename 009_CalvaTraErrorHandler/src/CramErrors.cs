/*
 * Writes one NLog error event for a user, tagged with the server number, user number and username.
 * The message is built from the user's ErrorLog table. If a table is missing or any step throws,
 * the same event is logged with the innermost exception's message instead.
 */
using System;
using System.ComponentModel.Composition;
using NLog;
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.ErrorHandler
{
    [Export]
    public class CramErrors
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public void LogErrorRecord(IUser user)
        {
            // Properties are set before the try, so the fallback event from the catch still
            // carries the server and user numbers.
            LogEventInfo errorInfo = new LogEventInfo(LogLevel.Error, logger.Name, "");
            errorInfo.Properties["serverNumber"] = ConfigReader.LegacyServerNumber;
            errorInfo.Properties["userNumber"] = user.Number;
            try
            {
                IUserTable credTable = user.TryGetTable("UserCredential");
                if (credTable == null)
                    throw new Exception(string.Format("Couldn't find the UserCredential table in CRAM user {0}", user.Number));
                // The username is the value of the first entry in the UserCredential table.
                errorInfo.Properties["username"] = credTable[0].Value;

                IUserTable logTable = user.TryGetTable("ErrorLog");
                if (logTable == null)
                    throw new Exception(string.Format("Couldn't find the ErrorLog table in CRAM user {0}", user.Number));
                string LogMessage = string.Empty;
                // Entries from index 3 onward are joined, and empty values are skipped. Any index
                // above 3 starts a new line indented by four tabs. For example, "A", "" and "B"
                // give "A", then "B" on a new indented line.
                for (int i = 3; i < logTable.Count; i++)
                {
                    if (logTable[i].Value.ToString().Length > 0)
                        LogMessage += (i > 3 ? Environment.NewLine + "".PadLeft(4, '\x09') : "") + logTable[i].Value.ToString();
                }
                errorInfo.Message = LogMessage;
                logger.Log(errorInfo);
            }
            catch (Exception e)
            {
                // Unwrapping to the innermost exception makes the logged text name the root cause.
                while (e.InnerException != null)
                    e = e.InnerException;

                errorInfo.Message = string.Format("While logging CRAM Error for user {0}, threw: {1}", user.Number, e.Message);
                logger.Log(errorInfo);
            }
        }
    }
}
