/*
 * Fetches a JSON token from an HTTP endpoint on a long-running task that the constructor starts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;

namespace CalvaTra.Cayan.Implementation
{
	internal class LineItemDisplay : ImplementationTaskResult<JToken>, ITrans
	{
		public LineItemDisplay(IUser user, string url, List<string> parameters)
		{
			User = user;

            var h = new httpHelpers();

            TaskResult = Task.Factory.StartNew(() => {
                // Entries are joined unescaped, so each must already be a name=value pair; url "u"
                // with ["a=1","b=2"] requests "u?a=1&b=2&Format=JSON".
                return h.GetJToken(user, string.Format("{0}?{1}&Format=JSON", url, string.Join("&", parameters)));
            }, TaskCreationOptions.LongRunning);
		}
	}
}
