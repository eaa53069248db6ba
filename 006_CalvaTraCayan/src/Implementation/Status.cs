/*
 * Fetches a JSON status document from the given URL, with Action=Status and Format=JSON appended
 * as the query string, on a long-running background task started by the constructor.
 */
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using System;

namespace CalvaTra.Cayan.Implementation
{
    internal class Status : ImplementationTaskResult<JToken>, ITrans
    {
        public Status(IUser user, string url)
        {
            User = user;

            httpHelpers helpers = new httpHelpers();

            TaskResult = System.Threading.Tasks.Task.Factory.StartNew(() => helpers.GetJToken(user, string.Format("{0}?Action=Status&Format=JSON", url)), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }
    }
}
