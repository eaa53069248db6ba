/*
 * Activates a keyed gift card through the Giftcard SOAP service on a long-running task that the
 * constructor starts at once, so the caller gets this object back before the reply arrives.
 */
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Giftcard;

namespace CalvaTra.Cayan.Implementation
{
	internal class GiftActivateCardKeyed : ImplementationTaskResult<GiftResponse4>, ITrans
	{
		public GiftActivateCardKeyed(IUser user, string merchantName, string merchantSiteId, string merchantKey, string cardNumber, string amount, string invoiceId, string extraData)
		{
			User = user;

			var client = new GiftcardSoapClient("GiftcardSoap");
			TaskResult = Task.Factory.StartNew(() => {
				return client.ActivateCardKeyed(merchantName, merchantSiteId, merchantKey, invoiceId, amount, cardNumber, extraData);
			}, TaskCreationOptions.LongRunning);
		}
	}
}
