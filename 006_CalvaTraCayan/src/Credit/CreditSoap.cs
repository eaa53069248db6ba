namespace CalvaTra.Cayan.Credit {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.merchantwarehouse.com/merchantware/40/Credit/", ConfigurationName="Credit.CreditSoap")]
    public interface CreditSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/ApplyTip", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 ApplyTip(string merchantName, string merchantSiteId, string merchantKey, string token, string tipAmount);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/CaptureSignatureTiff", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.SignatureResponse4 CaptureSignatureTiff(string merchantName, string merchantSiteId, string merchantKey, string token, string imageData);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/CaptureSignatureVector", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.SignatureResponse4 CaptureSignatureVector(string merchantName, string merchantSiteId, string merchantKey, string token, string imageData);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/DebitSale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 DebitSale(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string trackData, string pinBlock, string pinKsn, string surchargeAmount, string cashbackAmount, string forceDuplicate, string registerNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/ForceSale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 ForceSale(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string authorizationCode, string amount, string cardNumber, string expirationDate, string cardholder, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/Level2Sale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditLevel2Response4 Level2Sale(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string trackData, string customerCode, string poNumber, string taxAmount, string forceDuplicate, string registerNumber, string merchantTransactionId, string entryMode);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/Level2SaleKeyed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditLevel2Response4 Level2SaleKeyed(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string cardNumber, string expirationDate, string cardholder, string avsStreetAddress, string avsStreetZipCode, string cardSecurityCode, string customerCode, string poNumber, string taxAmount, string forceDuplicate, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/PostAuthorization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 PostAuthorization(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string token, string amount, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/PreAuthorization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 PreAuthorization(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string trackData, string registerNumber, string merchantTransactionId, string entryMode);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/PreAuthorizationKeyed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 PreAuthorizationKeyed(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string cardNumber, string expirationDate, string cardholder, string avsStreetAddress, string avsStreetZipCode, string cardSecurityCode, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/Refund", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 Refund(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string token, string overrideAmount, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/RepeatSale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 RepeatSale(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string token, string overrideAmount, string expirationDate, string avsStreetAddress, string avsStreetZipCode, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/Sale", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 Sale(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string trackData, string forceDuplicate, string registerNumber, string merchantTransactionId, string entryMode);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/SaleKeyed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 SaleKeyed(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string cardNumber, string expirationDate, string cardholder, string avsStreetAddress, string avsStreetZipCode, string cardSecurityCode, string forceDuplicate, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/SettleBatch", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.BatchResponse4 SettleBatch(string merchantName, string merchantSiteId, string merchantKey);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/VoidPreAuthorization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 VoidPreAuthorization(string merchantName, string merchantSiteId, string merchantKey, string token, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/Void", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 Void(string merchantName, string merchantSiteId, string merchantKey, string token, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/Level2SaleVault", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditLevel2Response4 Level2SaleVault(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string vaultToken, string customerCode, string poNumber, string taxAmount, string forceDuplicate, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/PreAuthorizationVault", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 PreAuthorizationVault(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string vaultToken, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/SaleVault", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.CreditResponse4 SaleVault(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string vaultToken, string forceDuplicate, string registerNumber, string merchantTransactionId);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/VaultBoardCredit", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.VaultBoardingResponse VaultBoardCredit(string merchantName, string merchantSiteId, string merchantKey, string merchantDefinedToken, string trackData, string avsStreetAddress, string avsStreetZipCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/VaultBoardCreditKeyed", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.VaultBoardingResponse VaultBoardCreditKeyed(string merchantName, string merchantSiteId, string merchantKey, string merchantDefinedToken, string cardNumber, string expirationDate, string cardholder, string avsStreetAddress, string avsStreetZipCode);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/VaultDeleteToken", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.VaultBoardingResponse VaultDeleteToken(string merchantName, string merchantSiteId, string merchantKey, string vaultToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/VaultFindPaymentInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.VaultPaymentInfoResponse VaultFindPaymentInfo(string merchantName, string merchantSiteId, string merchantKey, string vaultToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/EmvAuthorize", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.EmvAuthorizeResponse4 EmvAuthorize(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string customerCode, string poNumber, string taxAmount, string registerNumber, string merchantTransactionId, string entryMode, string messageCorrelationID, string cardAcceptorTerminalID, string pinBlock, string pinKsn, string cashbackAmount, string donationAmount, string userTipAmount, string surchargeAmount, string kernelSoftwareVersion, string tlvData, string transactionType);

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.merchantwarehouse.com/merchantware/40/Credit/EmvComplete", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CalvaTra.Cayan.Credit.EmvCompleteResponse4 EmvComplete(string merchantName, string merchantSiteId, string merchantKey, string invoiceNumber, string amount, string customerCode, string poNumber, string taxAmount, string registerNumber, string token, string merchantTransactionId, string entryMode, string messageCorrelationID, string cardAcceptorTerminalID, string pinBlock, string pinKsn, string cashbackAmount, string donationAmount, string userTipAmount, string surchargeAmount, string kernelSoftwareVersion, string tlvData, string transactionType);
    }
}
