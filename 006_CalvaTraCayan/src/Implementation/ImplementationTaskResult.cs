/*
 * Wraps a background Task<T> so callers can poll completion, fault and error text, and read result
 * fields by name, without blocking on an unfinished task. Subclasses start the task in their
 * constructor and assign TaskResult, and every status check goes through IsValid. Results are read
 * as a JSON path when T is a JToken, or otherwise as a dotted chain of public properties; long
 * values can be handed out in 230-character pieces over repeated calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using CalvaTra.Cayan.Credit;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;




using System.Collections.Concurrent;
using System.Dynamic;

using NLog;

using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CalvaTra.Cayan.Implementation
{
    public class ImplementationTaskResult<T>
    {
        public IUser User { get; set; }
        /// <summary>
        /// error handling
        /// </summary>
        public string Error { get { return GetExceptionMessages(); } }

        public bool IsComplete { get { return HasCompleted(); } }

        public bool IsFaulted { get { return HasFalted(); } }

        public string GetExceptionMessages(AggregateException ae = null)
        {
            string result = string.Empty;

            if (ae == null)
                ae = TaskResult.Exception;

            if (ae == null)
                return result;

            foreach (var e in ae.Flatten().InnerExceptions)
                result += e.GetBaseException().Message + " ";


            // The message of each flattened inner exception is joined with a trailing space, and
            // the total is cut to at most 200 characters; with no exception the result is empty.
            return result.Substring(0, Math.Min(Math.Abs(200), result.Length));
        }

        protected bool HasCompleted(Task task = null)
        {
            if (task == null)
                task = TaskResult;

            return IsValid(task) && task.Status == TaskStatus.RanToCompletion;
        }

        protected bool HasFalted(Task task = null)
        {
            if (task == null)
                task = TaskResult;

            return IsValid(task) && task.Status == TaskStatus.Faulted;
        }

        protected bool HasCanceled(Task task = null)
        {
            if (task == null)
                task = TaskResult;

            return IsValid(task) && task.Status == TaskStatus.Canceled;
        }

        private static bool IsValid(Task task)
        {
            // Requiring IsCompleted makes every status check return false while the task is still
            // running, rather than waiting for it.
            return task != null && task.IsCompleted;
        }
        //===================================================================================
        public Task<T> TaskResult { get; set; }

        public string GetResultString(string key)
        {
            if(!HasCompleted())//validate - forvce the task to complete but block the UI if this is not checked first!
            {
                return string.Empty;
            }

            // Does not block: HasCompleted has already confirmed RanToCompletion, so a faulted or
            // canceled task returned empty above instead of throwing here.
            T result = TaskResult.Result;

            if (result == null)
            {
                return string.Empty;
            }

            if (result is JToken)
            {
                JToken jToken = result as JToken;

                // SelectToken treats key as a JSON path, so "a.b" walks two levels; no match gives
                // an empty string.
                JToken jTokenOut = jToken.SelectToken(key);

                if (jTokenOut == null)
                    return string.Empty;
                else
                    return jTokenOut.ToString();
            }

            var val = GetPropValue(key, result);

            if(val != null)
            {
                return val.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public object GetPropValue(string name, object obj)
        {
            // Each dot-separated segment looks up a public instance property by exact name on the
            // current value: for "A.B" it reads obj.A, then that value's B, returning null as soon
            // as a value or property is missing.
            foreach (string part in name.Split('.'))
            {
                if (obj == null) { return null; }

                PropertyInfo info = obj.GetType().GetProperty(part);
                if (info == null) { return null; }

                obj = info.GetValue(obj, null);
            }

            return obj;
        }

        List<string> result;
        public string GetResultStringChunk(string key)
        {
            // The split is computed once, from the key of the first call after completion; later
            // calls hand out the remaining chunks in order and ignore their key.
            if (result == null)
            {
                if (!HasCompleted())
                    return string.Empty;
                // The lookbehind splits after every 230th character, so a 500-character string
                // becomes pieces of 230, 230 and 40 characters.
                result = Regex.Split(GetResultString(key), @"(?<=\G.{230})").ToList(); // split into 230 chunks
            }

            string retval = string.Empty;

            // Once the list is used up, every later call returns empty, because the field is never
            // reset.
            if (result.Count > 0)
            {
                retval = result[0];
                result.RemoveAt(0);
            }
            return retval;
        }
    }
}
