/*
 * Adds value to a keyed gift card; the constructor builds a client from the "GiftcardSoap"
 * endpoint configuration and starts the AddValueKeyed call at once on a long-running task.
 */
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Giftcard;

namespace CalvaTra.Cayan.Implementation
{
	internal class GiftAddValueKeyed : ImplementationTaskResult<GiftResponse4>, ITrans
	{
		public GiftAddValueKeyed(IUser user, string merchantName, string merchantSiteId, string merchantKey, string cardNumber, string amount, string invoiceId, string extraData)
		{
			User = user;

			var client = new GiftcardSoapClient("GiftcardSoap");
			TaskResult = Task.Factory.StartNew(() => {
				return client.AddValueKeyed(merchantName, merchantSiteId, merchantKey, invoiceId, amount, cardNumber, extraData);
			}, TaskCreationOptions.LongRunning);
		}
	}
}
