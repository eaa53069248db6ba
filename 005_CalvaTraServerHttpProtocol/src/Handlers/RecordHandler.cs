/*
 * Serves a long-poll request for a session's output. It waits for a first item, passing 10000 as
 * the limit to GetOutput, then batches further items that are already queued into a JSON array.
 * Consecutive print-data items are merged into one entry. Batching stops once the serialized array
 * reaches MaxRecordLength characters or nothing more is queued. A cancelled wait gives 204;
 * otherwise the array goes out as JSON with 200.
 */
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class RecordHandler : SessionHandler
    {
        private const int MaxRecordLength = 2048;

        [Import]
        public IOutputHandler Output { get; set; }

        protected override void Process(Session session, Pigeon.Server.ServerRequest request)
        {
            // Set before the continuations run, so both the 204 and the 200 replies carry it.
            request.ResponseHeaders["Cache-Control"] = "no-cache";

            // Linking the tokens ends the wait if either the session's or the request's token is
            // cancelled.
            var cancel = CancellationTokenSource.CreateLinkedTokenSource(session.Cancel, request.Cancel);
            Output.GetOutput(session.User, 10000, cancel.Token).ContinueWith(t =>
            {
                if (t.IsCanceled)
                    return null;

                var output = new LinkedList<IOutput>();
                output.AddLast(t.Result);
                JArray result;

                // The array is rebuilt from the whole list and measured before each addition, so
                // the last item can push it past the limit. For example, a 2000-character array
                // plus a 500-character item is returned at 2500.
                while ((result = ToJsonArray(output)).GetString().Length < MaxRecordLength)
                {
                    var moreOutput = Output.TryGetOutput(session.User);
                    if (moreOutput == null)
                        break;

                    // Merging into the last node keeps a run of print data as one entry instead of
                    // many small ones.
                    var last = output.Last.Value;
                    if (moreOutput.Type == OutputType.PrintData && last.Type == OutputType.PrintData)
                    {
                        moreOutput = ((IOutputPrintData)last).Concat((IOutputPrintData)moreOutput);
                        output.RemoveLast();
                        output.AddLast(moreOutput);
                    }
                    else
                    {
                        output.AddLast(moreOutput);
                    }
                }

                return result;
            })
            .ContinueWith(r =>
            {
                // A null result is the marker returned above for a cancelled wait.
                if (r.Result == null)
                    request.Send(204);
                else
                {
                    var body = r.Result.GetBytes();
                    request.ResponseHeaders["Content-Type"] = "application/json";
                    request.Send(200, body);
                }
            });
        }

        /// <summary>
        /// Converts each item with JsonOutput.ToJson, keeping list order.
        /// </summary>
        static JArray ToJsonArray(IEnumerable<IOutput> output)
        {
            var result = new JArray();
            foreach (var o in output)
                result.Add(JsonOutput.ToJson(o));
            return result;
        }
    }
}
