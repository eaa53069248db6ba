// The Genius reporting service's result and client (XmlSerializer), written from their caller
// (GetDetailsByTransportKey): the generated types are not in the repository. CRAM reads a result
// field by its property name; the enums of MustangReportingSoap.cs are its field types.
namespace CalvaTra.Cayan.Reporting
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public class TransactionResult
    {
        public string ErrorMessage { get; set; }
        public ResponseType ResponseType { get; set; }
        public StatusType Status { get; set; }
        public TransactionType TransactionType { get; set; }
        public PaymentType PaymentType { get; set; }
        public EntryMode EntryMode { get; set; }
        public decimal Amount { get; set; }
        public string AuthorizationCode { get; set; }
        public string Token { get; set; }
        public string InvoiceNumber { get; set; }
        public string CardNumber { get; set; }
        public string Cardholder { get; set; }
        public string TransactionDate { get; set; }
        public SignatureType SignatureType { get; set; }
    }

    public class MustangReportingSoapClient : ClientBase<MustangReportingSoap>
    {
        /// <summary>
        /// The endpoint's address is the appSettings value of this name (ServiceEndpoints).
        /// </summary>
        public MustangReportingSoapClient(string endpointConfigurationName) :
            base(ServiceEndpoints.Binding(endpointConfigurationName), ServiceEndpoints.Address(endpointConfigurationName))
        {
        }

        public TransactionResult DetailsByTransportKey(string Name, string SiteID, string Key, string TransportKey)
        {
            return Channel.DetailsByTransportKey(Name, SiteID, Key, TransportKey);
        }
    }
}
