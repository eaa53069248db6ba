/*
 * Voids a credit transaction by its token through the Credit service's Void operation, run on a
 * long-running task that starts as soon as the object is constructed; unlike Refund, it takes no
 * invoice or amount.
 */
using System;
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Credit;

namespace CalvaTra.Cayan.Implementation
{
	internal class Void : ImplementationTaskResult<CreditResponse4>, ITrans
	{
		public Void(IUser user, string merchantName, string merchantSiteId, string merchantKey, string token, string registerNumber, string merchantTransactionId)
		{
			User = user;

			var client = new CreditSoapClient("CreditSoap");
			TaskResult = Task.Factory.StartNew(() => {
				return client.Void(merchantName, merchantSiteId, merchantKey, token, registerNumber, merchantTransactionId);
			}, TaskCreationOptions.LongRunning);
		}
	}
}
