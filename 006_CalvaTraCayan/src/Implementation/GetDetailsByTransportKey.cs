/*
 * Starts a reporting-service lookup of one transaction's details on a long-running background task
 * as soon as it is constructed; callers then poll the inherited status and result members instead
 * of blocking.
 */
using CalvaTra.Cayan.Reporting;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Cayan.Implementation
{
    internal class GetDetailsByTransportKey : ImplementationTaskResult<TransactionResult>, ITrans
    {
        public GetDetailsByTransportKey(IUser user, string merchantName, string merchantSiteId, string merchantKey, string transKey)
        {
            User = user;

            MustangReportingSoapClient client = new MustangReportingSoapClient("MustangReportingSoap");// run async

            TaskResult = System.Threading.Tasks.Task.Factory.StartNew(() => client.DetailsByTransportKey(merchantName, merchantSiteId, merchantKey, transKey), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }
    }
}
