/*
 * Asks the Giftcard service for a keyed card's balance on a long-running task started in the
 * constructor; unlike activation and adding value, no amount is sent.
 */
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Giftcard;

namespace CalvaTra.Cayan.Implementation
{
	internal class GiftBalanceInquiryKeyed : ImplementationTaskResult<GiftLoyaltyResponse4>, ITrans
	{
		public GiftBalanceInquiryKeyed(IUser user, string merchantName, string merchantSiteId, string merchantKey, string cardNumber, string invoiceId, string extraData)
		{
			User = user;

			var client = new GiftcardSoapClient("GiftcardSoap");
			TaskResult = Task.Factory.StartNew(() => {
				return client.BalanceInquiryKeyed(merchantName, merchantSiteId, merchantKey, invoiceId, cardNumber, extraData);
			}, TaskCreationOptions.LongRunning);
		}
	}
}
