/*
 * Keeps one exception per user number in memory. SetLocalError replaces that user's entry,
 * GetLocalError reads its base message, and ClearLocalError drops it.
 */
using System;
using System.Collections.Generic;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.ErrorHandler
{
    public class LocalErrorHandler
    {
        private List<LocalError> localErrors = new List<LocalError>();
	
        public void ClearLocalError(IUser user)
        {
            // Find returns the first match only, but SetLocalError keeps at most one entry per
            // user number.
            LocalError existingError = localErrors.Find(delegate(LocalError t) { return (t.User.Number == user.Number); });
            if (existingError != null)
                localErrors.Remove(existingError);
        }
        public string GetLocalError(IUser user)
        {
            LocalError existingError = localErrors.Find(delegate(LocalError t) { return (t.User.Number == user.Number); });
            if (existingError == null)
                return null;

            // The innermost exception's message is cut to 200 characters, so a 350-character
            // message returns its first 200.
            string message = existingError.Exception.GetBaseException().Message;
            return message.Substring(0, Math.Min(Math.Abs(200), message.Length));
        }
        public void SetLocalError(IUser user, Exception e)
        {
            // Removing every earlier match before adding keeps the one-entry-per-user rule.
            localErrors.RemoveAll(delegate(LocalError t) { return (t.User.Number == user.Number); });
            localErrors.Add(new LocalError { User = user, Exception = e });
        }
    }

    internal class LocalError
    {
        public Exception Exception { get; set; }
        public IUser User { get; set; }
    }
}
