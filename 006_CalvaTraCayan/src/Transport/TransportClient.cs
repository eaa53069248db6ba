// The Transport service's messages, data contracts and client (DataContractSerializer), written
// from their callers (TransportRequest, TransportServiceSoap, Transaction): the generated types
// are not in the repository.
namespace CalvaTra.Cayan.Transport
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    // Display settings of the hosted payment page; nothing here sets them.
    [DataContract(Name = "DisplayColors", Namespace = "http://transport.merchantware.net/v4/")]
    public class DisplayColors { }

    /// <summary>
    /// It has no DataMember, so it serializes with no content.
    /// </summary>
    [DataContract(Name = "DisplayOptions", Namespace = "http://transport.merchantware.net/v4/")]
    public class DisplayOptions { }

    [DataContract(Name = "HealthCareAmountDetails", Namespace = "http://transport.merchantware.net/v4/")]
    public class HealthCareAmountDetails { }

    /// <summary>
    /// The wrapper puts the four body members inside one CreateTransaction element in this
    /// namespace, as the SOAP operation expects.
    /// </summary>
    [MessageContract(WrapperName = "CreateTransaction", WrapperNamespace = "http://transport.merchantware.net/v4/", IsWrapped = true)]
    public class CreateTransactionRequest
    {
        /// <summary>
        /// The Order values fix the child element sequence: merchantName, merchantSiteId,
        /// merchantKey, request.
        /// </summary>
        [MessageBodyMember(Namespace = "http://transport.merchantware.net/v4/", Order = 0)]
        public string merchantName;

        [MessageBodyMember(Namespace = "http://transport.merchantware.net/v4/", Order = 1)]
        public string merchantSiteId;

        [MessageBodyMember(Namespace = "http://transport.merchantware.net/v4/", Order = 2)]
        public string merchantKey;

        [MessageBodyMember(Namespace = "http://transport.merchantware.net/v4/", Order = 3)]
        public TransportRequest request;

        public CreateTransactionRequest()
        {
        }

        /// <summary>
        /// CreateTransaction uses this constructor to wrap its four arguments into one message.
        /// </summary>
        public CreateTransactionRequest(string merchantName, string merchantSiteId, string merchantKey, TransportRequest request)
        {
            this.merchantName = merchantName;
            this.merchantSiteId = merchantSiteId;
            this.merchantKey = merchantKey;
            this.request = request;
        }
    }

    [MessageContract(WrapperName = "CreateTransactionResponse", WrapperNamespace = "http://transport.merchantware.net/v4/", IsWrapped = true)]
    public class CreateTransactionResponse
    {
        /// <summary>
        /// The field's name is the element name read from the answer, and CreateTransaction returns
        /// only this member.
        /// </summary>
        [MessageBodyMember(Namespace = "http://transport.merchantware.net/v4/", Order = 0)]
        public TransportResponse CreateTransactionResult;
    }

    /// <summary>
    /// The keys of a staged transaction, or the messages telling why none was staged.
    /// </summary>
    [DataContract(Name = "TransportResponse", Namespace = "http://transport.merchantware.net/v4/")]
    public class TransportResponse
    {
        /// <summary>
        /// DataContractSerializer writes and reads the members in this order: TransportKey,
        /// ValidationKey, Messages.
        /// </summary>
        [DataMember(Order = 0)]
        public string TransportKey { get; set; }

        [DataMember(Order = 1)]
        public string ValidationKey { get; set; }

        /// <summary>
        /// This may be null, and Transaction treats null as no messages when building its error
        /// text.
        /// </summary>
        [DataMember(Order = 2)]
        public TransportMessage[] Messages { get; set; }
    }

    /// <summary>
    /// The contract name makes the element read as Message rather than TransportMessage.
    /// </summary>
    [DataContract(Name = "Message", Namespace = "http://transport.merchantware.net/v4/")]
    public class TransportMessage
    {
        [DataMember(Order = 0)]
        public string Field { get; set; }

        [DataMember(Order = 1)]
        public string Information { get; set; }
    }

    /// <summary>
    /// The binding and address come from ServiceEndpoints, not from the client configuration
    /// section.
    /// </summary>
    public class TransportServiceSoapClient : ClientBase<TransportServiceSoap>
    {
        /// <summary>
        /// The endpoint's address is the appSettings value of this name (ServiceEndpoints).
        /// </summary>
        public TransportServiceSoapClient(string endpointConfigurationName) :
            base(ServiceEndpoints.Binding(endpointConfigurationName), ServiceEndpoints.Address(endpointConfigurationName))
        {
        }

        public TransportResponse CreateTransaction(string merchantName, string merchantSiteId, string merchantKey, TransportRequest request)
        {
            // The call blocks until the service answers, so Transaction runs it inside a
            // background task.
            return Channel.CreateTransaction(new CreateTransactionRequest(merchantName, merchantSiteId, merchantKey, request)).CreateTransactionResult;
        }
    }
}
