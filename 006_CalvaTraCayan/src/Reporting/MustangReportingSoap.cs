namespace CalvaTra.Cayan.Reporting
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public enum EntryMode
    {
        
        UNKNOWN,
        
        MANUAL,
        
        SWIPE,
        
        AUTHORIZATION,
        
        PROXIMITY,
        
        BARCODE,
        
        ICC,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting", ConfigurationName="Reporting.MustangReportingSoap")]
    public interface MustangReportingSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/genius/10/Reporting/DetailsByTransportKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Reporting.TransactionResult DetailsByTransportKey(string Name, string SiteID, string Key, string TransportKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/genius/10/Reporting/DetailsByTransactionId", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Reporting.TransactionResult DetailsByTransactionId(string name, string siteId, string key, string merchantTransactionId);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public enum PaymentType
    {
        
        UNKNOWN,
        
        AMEX,
        
        DISCOVER,
        
        MASTERCARD,
        
        VISA,
        
        DEBIT,
        
        EBT,
        
        EGC,
        
        WEX,
        
        VOYAGER,
        
        JCB,
        
        CUP,
        
        LEVELUP,
        
        GIFT,
        
        LOYALTY,
        
        GROUPON,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public enum ResponseType
    {
        
        UNKNOWN,
        
        SINGLE,
        
        MULTI,
        
        COMPOUND,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public enum SignatureType
    {
        
        UNKNOWN,
        
        VECTOR,
        
        TIFF,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public enum StatusType
    {
        
        UNKNOWN,
        
        APPROVED,
        
        FAILED,
        
        DECLINED,
        
        DECLINED_DUPLICATE,
        
        REFERRAL,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.merchantwarehouse.com/genius/10/Reporting")]
    public enum TransactionType
    {
        
        UNKNOWN,
        
        SALE,
        
        REFUND,
        
        VOID,
        
        FORCE,
        
        AUTHORIZATION,
        
        REPEATSALE,
    }
}
