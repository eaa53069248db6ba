// The Giftcard service's data contracts and client (MerchantWARE 4, XmlSerializer), written from
// their callers (GiftActivateCardKeyed, GiftAddValueKeyed, GiftBalanceInquiryKeyed): the generated
// types are not in the repository. CRAM reads a result field by its property name.
namespace CalvaTra.Cayan.Giftcard
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    /// <summary>
    /// The answer to a gift card transaction. ApprovalStatus is "APPROVED", or "DECLINED;code;text".
    /// </summary>
    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Giftcard")]
    public class GiftResponse4
    {
        public string ApprovalStatus { get; set; }
        public string AmountCharged { get; set; }
        public string CardBalance { get; set; }
        public string CardNumber { get; set; }
        public string ErrorMessage { get; set; }
        public string ExtraData { get; set; }
        public string InvoiceNumber { get; set; }
        public string Token { get; set; }
        public string TransactionDate { get; set; }
    }

    /// <summary>
    /// The answer to a balance inquiry.
    /// </summary>
    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Giftcard")]
    public class GiftLoyaltyResponse4
    {
        public string ApprovalStatus { get; set; }
        public string CardBalance { get; set; }
        public string CardNumber { get; set; }
        public string ErrorMessage { get; set; }
        public string ExtraData { get; set; }
        public string InvoiceNumber { get; set; }
        public string TransactionDate { get; set; }
    }

    // The answer of RetrieveTransactions, which nothing here calls.
    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Giftcard")]
    public class GiftSummary4 { }

    public class GiftcardSoapClient : ClientBase<GiftcardSoap>
    {
        /// <summary>
        /// The endpoint's address is the appSettings value of this name (ServiceEndpoints).
        /// </summary>
        public GiftcardSoapClient(string endpointConfigurationName) :
            base(ServiceEndpoints.Binding(endpointConfigurationName), ServiceEndpoints.Address(endpointConfigurationName))
        {
        }

        public GiftResponse4 ActivateCardKeyed(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string cardNumber, string extraData)
        {
            return Channel.ActivateCardKeyed(merchantName, merchantSiteId, merchantKey, invoiceNumber, amount, cardNumber, extraData);
        }

        public GiftResponse4 AddValueKeyed(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string cardNumber, string extraData)
        {
            return Channel.AddValueKeyed(merchantName, merchantSiteId, merchantKey, invoiceNumber, amount, cardNumber, extraData);
        }

        public GiftLoyaltyResponse4 BalanceInquiryKeyed(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string cardNumber, string extraData)
        {
            return Channel.BalanceInquiryKeyed(merchantName, merchantSiteId, merchantKey, invoiceNumber, cardNumber, extraData);
        }
    }
}
