/*
 * Links a shipment line to an invoice; the invoice and its id are hidden from GraphQL.
 */
using CalvaTra.DataModels.Invoices;
using HotChocolate;

namespace CalvaTra.DataModels.Dispatching
{
    public class InvoiceShipment: SalesTransactionShipment
    {      
        [GraphQLIgnore]
        public Invoice Invoice { get; set; }
        
        [GraphQLIgnore]
        public long InvoiceId { get; set; }
    }
}
