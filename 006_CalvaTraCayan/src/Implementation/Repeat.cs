/*
 * Charges again against an earlier transaction's token through RepeatSale, started at construction
 * on a long-running task.
 */
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Credit;

namespace CalvaTra.Cayan.Implementation
{
	internal class Repeat : ImplementationTaskResult<CreditResponse4>, ITrans
	{
		public Repeat(IUser user, string merchantName, string merchantSiteId, string merchantKey, string invoiceId, string token, string overrideAmount, string expirationDate, string streetAddress, string zipId, string registerId, string merchantTransId)
		{
			User = user;

			var client = new CreditSoapClient("CreditSoap");
			TaskResult = Task.Factory.StartNew(() => {
				// Arguments go by position in RepeatSale's order, so streetAddress and zipId fill
				// the AVS address and ZIP, and registerId and merchantTransId fill the register
				// and merchant transaction numbers.
				return client.RepeatSale(merchantName, merchantSiteId, merchantKey, invoiceId, token, overrideAmount, expirationDate, streetAddress, zipId, registerId, merchantTransId);
			}, TaskCreationOptions.LongRunning);
		}
	}
}
