/*
 * Defines the input passed to the activities. One Request carries merchant and terminal identity,
 * card details, the signed amount and an optional authorization ID, plus a list of line items.
 * Both classes are marked for DataContract serialization, so only members carrying DataMember take
 * part in it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalvaTra.ELVOVO.API
{
    [DataContract]
    public class Request
    {
        /// <summary>
        /// Items has a private setter, so it is created here, and callers add lines to this list
        /// rather than replacing it.
        /// </summary>
        public Request()
        {
            Items = new List<RequestItem>();
        }

        [DataMember]
        public Uri Uri { get; set; }
        [DataMember]
        public string MerchantID { get; set; }
        [DataMember]
        public string TerminalID { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public string InvoiceNumber { get; set; }
        [DataMember]
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// CustomerStatus renders this as the customer's accountNumber, and CardType as
        /// accountType.
        /// </summary>
        [DataMember]
        public string CardNumber { get; set; }
        [DataMember]
        public string CardType { get; set; }
        [DataMember]
        public string CreditPlanNumber { get; set; }
        /// <summary>
        /// The sign selects the flow in Processor.Process. Below zero credits, above zero
        /// authorizes if needed and then captures, and exactly zero does nothing.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }
        [DataMember]
        public string DescriptiveBillingCode { get; set; }
        [DataMember]
        public string ProductLine { get; set; }
        /// <summary>
        /// When non-empty, Processor.Process skips authorization and captures directly.
        /// </summary>
        [DataMember]
        public string AuthorizationID { get; set; }
        
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string ModelNumber { get; set; }
        [DataMember]
        public string PatronNumber { get; set; }
        [DataMember]
        public string OriginalInvoiceNumber { get; set; }

        [DataMember]
        public List<RequestItem> Items { get; private set; }
    }

    [DataContract]
    public class RequestItem
    {
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public decimal Total { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string ManufacturerName { get; set; }
        [DataMember]
        public string ManufacturerPartNumber { get; set; }
        [DataMember]
        public decimal Units { get; set; }
        [DataMember]
        public string UnitOfMeasure { get; set; }
        [DataMember]
        public decimal UnitPrice { get; set; }
        [DataMember]
        public string PricingUnitOfMeasure { get; set; }
        [DataMember]
        public string SKU { get; set; }
        [DataMember]
        public string UPC { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
    }
}
