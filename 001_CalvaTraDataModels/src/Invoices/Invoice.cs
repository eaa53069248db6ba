/*
 * Models an invoice header mapped to table "R" with InvoiceDetail lines as its detail; properties
 * carry CramField indexes 0 to 29, and InvoiceDetail continues from 30. Most foreign-key ids sit
 * beside a navigation object of the referenced type, while the lists for dates, form groups,
 * shipments and details carry no index. Invoice implements ISalesTransaction, so it can fill
 * SalesTransaction on a SalesTransactionShipment.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Jobs;
using HotChocolate;

namespace CalvaTra.DataModels.Invoices
{
    [CramTable("R", Detail = typeof(InvoiceDetail))]
    public class Invoice : DataModels.Sales.ISalesTransaction
    {
        /// <summary>
        /// Sets the GraphQL type of Id explicitly to a non-null Int64.
        /// </summary>
        [GraphQLNonNullType]
        [GraphQLType(typeof(Int64))]
        [CramField(0)]
        public long Id { get; set; }

        [CramField(1, ForeignTable = typeof(Customer))]
        public string CustomerId { get; set; }
        public Customer Customer { get; set; }

        [CramField(2)]
        public string SlipNumber { get; set; }

        [CramField(3, ForeignTable = typeof(Salespeople.Salesperson))]
        public string SalespersonId { get; set; }
        public Salespeople.Salesperson Salesperson { get; set; }

        [CramField(4)]
        public DateTime? Date { get; set; }
        public List<InvoiceDate> Dates { get; set; }

        /// <summary>
        /// TaxStatus is tagged with Item as its foreign table.
        /// </summary>
        [CramField(5, ForeignTable = typeof(Item))]
        public string TaxStatus { get; set; }

        [CramField(6)]
        public string ShipVia { get; set; }

        [CramField(7)]
        public string CustomerPoNumber { get; set; }

        // Work Order Number
        [CramField(8, ForeignTable = typeof(WorkOrder))]
        public long OrigOrderId { get; set; }

        [CramField(9)]
        public DateTime? OrderDate { get; set; }

        [CramField(10)]
        public string Terms { get; set; }

        /// <summary>
        /// Totals and amounts are non-nullable decimals, so unset values read as 0, while dates are
        /// nullable and may be absent.
        /// </summary>
        [CramField(11)]
        public decimal TotalInvoice { get; set; }

        [CramField(12)]
        public decimal TotalCost { get; set; }

        [CramField(13)]
        public decimal BackOrderAmountHeld { get; set; }

        [CramField(14)]
        public DateTime? DueDate { get; set; }

        [CramField(15)]
        public DateTime? DiscountDate { get; set; }

        [CramField(16)]
        public decimal DiscountAmount { get; set; }

        [CramField(17, ForeignTable = typeof(Name))]
        public string ShipToNameId { get; set; }
        public Name ShipToName { get; set; }

        [CramField(18)]
        public string Remark { get; set; }

        [CramField(19)]
        public DateTime? DeliveryDate { get; set; }

        [CramField(20)]
        public DateTime? DateBackOrdered { get; set; }

        [CramField(21, ForeignTable = typeof(Job))]
        public string JobId { get; set; }
        public Job Job { get; set; }

        [CramField(22)]
        public string AllowLateCharge { get; set; }

        [CramField(23, ForeignTable = typeof(CustomerType))]
        public string CustomerTypeId { get; set; }
        public CustomerType CustomerType { get; set; }
        /// <summary>
        /// Form data groups attached to this invoice; not tagged with a CramField index.
        /// </summary>
        public List<DataModels.FormTemplates.JsonModels.DataGroup> Forms { get; set; }

        [CramField(24)]
        public string InvoiceType { get; set; }

        [CramField(25)]
        public string Spare0 { get; set; }

        [CramField(26)]
        public string BillCode { get; set; }

        [CramField(27)]
        public string FreeFreight { get; set; }

        [CramField(28)]
        public string Spare1 { get; set; }
        /// <summary>
        /// Shipments and Details start as empty lists, so loops over them need no null check unless
        /// code assigns null.
        /// </summary>
        public List<InvoiceShipment> Shipments { get; set; } = new List<InvoiceShipment>();

        [CramField(29)]
        public string Operator { get; set; }
        public List<InvoiceDetail> Details { get; set; } = new List<InvoiceDetail>();

        /// <summary>
        /// Leaves every property at its default or initializer.
        /// </summary>
        public Invoice()
        {
        }

    }
}
