namespace CalvaTra.Cayan.Transport
{
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EntryMode", Namespace="http://transport.merchantware.net/v4/")]
    public enum EntryMode
    {
        
        [EnumMember()]
        Undefined = 0,
        
        [EnumMember()]
        Keyed = 1,
        
        [EnumMember()]
        Swiped = 2,
        
        [EnumMember()]
        KeyedSwiped = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://transport.merchantware.net/v4/", ConfigurationName="Transport.TransportServiceSoap")]
    public interface TransportServiceSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://transport.merchantware.net/v4/CreateTransaction", ReplyAction="*")]
        CalvaTra.Cayan.Transport.CreateTransactionResponse CreateTransaction(CalvaTra.Cayan.Transport.CreateTransactionRequest request);
    }
}
