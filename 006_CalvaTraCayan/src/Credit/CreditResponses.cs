// The Credit service's data contracts (MerchantWARE 4, XmlSerializer), written from their callers:
// the generated types of the service description are not in the repository. CRAM reads a result
// field by its property name (GetResultString), so the names are those of the service's response.
namespace CalvaTra.Cayan.Credit
{
    using System.Xml.Serialization;

    /// <summary>
    /// The answer to a card transaction (Refund, RepeatSale, Void, ...). ApprovalStatus is
    /// "APPROVED", or "DECLINED;code;text" / "FAILED;code;text".
    /// </summary>
    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class CreditResponse4
    {
        public string AmountApproved { get; set; }
        public string ApprovalStatus { get; set; }
        public string AuthorizationCode { get; set; }
        public string Cardholder { get; set; }
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public string EntryMode { get; set; }
        public string ErrorMessage { get; set; }
        public string InvoiceNumber { get; set; }
        public string Token { get; set; }
        public string TransactionDate { get; set; }
        public string TransactionType { get; set; }
    }

    // Answers of operations that nothing here calls.
    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class CreditLevel2Response4 { }

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class SignatureResponse4 { }

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class BatchResponse4 { }

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class VaultBoardingResponse { }

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class VaultPaymentInfoResponse { }

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class EmvAuthorizeResponse4 { }

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/merchantware/40/Credit/")]
    public class EmvCompleteResponse4 { }
}
