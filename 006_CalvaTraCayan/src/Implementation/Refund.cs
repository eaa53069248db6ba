/*
 * Refunds an earlier credit transaction identified by its token, calling the Credit SOAP service's
 * Refund on a long-running task started in the constructor; overrideAmount is passed through as
 * given.
 */
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Credit;

namespace CalvaTra.Cayan.Implementation
{
	internal class Refund : ImplementationTaskResult<CreditResponse4>, ITrans
	{
		public Refund(IUser user, string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string token, string overrideAmount, string registerNumber, string merchantTransactionId)
		{
			User = user;

			var client = new CreditSoapClient("CreditSoap");
			TaskResult = Task.Factory.StartNew(() => {
				return client.Refund(merchantName, merchantSiteId, merchantKey, invoiceNumber, token, overrideAmount, registerNumber, merchantTransactionId);
			}, TaskCreationOptions.LongRunning);
		}
	}
}
