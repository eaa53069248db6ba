/*
 * Models sales orders and their line items, including orders that come from a web store. The
 * bill-to and ship-to address blocks are stored on the order itself. The two View classes extend
 * the entity types with a read-only order total and with line items typed as views, and each hides
 * the base member of the same name.
 */
using System;
using System.Collections.Generic;
using HotChocolate;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Contacts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CalvaTra.DataModels.Items;

namespace CalvaTra.DataModels.SalesOrders
{
    public class SalesOrder: BaseModel
    {
        public Guid Id { get; set; }
        public long Num { get; set; }
        public Guid? WebStoreId { get; set; }
        public WebStore? WebStore { get; set; }
        public string? WebStoreOrderNumber { get; set; }
        
        /// <summary>
        /// The type allows null, but the Required attribute makes data-annotation validation reject
        /// an order without a date.
        /// </summary>
        [Required]
        public DateTimeOffset? Date { get; set; }
        public DateTimeOffset? DeliveryDate { get; set; }


        #region Bill To

        /// <summary>
        /// A customer link plus free-text bill-to fields; the text is kept on the order, and
        /// nothing here fills it from BillToCustomer.
        /// </summary>
        public string? BillToCustomerId { get; set; }
        public Customer? BillToCustomer { get; set; }

        public string? BillToFirstName { get; set; }
        public string? BillToLastName { get; set; }
        public string? BillToFullName { get; set; }
        public string? BillToCompany { get; set; }
        public string? BillToAddress1 { get; set; }
        public string? BillToAddress2 { get; set; }
        public string? BillToState { get; set; }
        public string? BillToCity { get; set; }
        public string? BillToCountry { get; set; }
        public string? BillToPostalCode { get; set; }
        public bool? BillToSetAsDefault { get; set; }

        #endregion

        #region Ship To

        /// <summary>
        /// Ship-to links to a Name record rather than a Customer, with its own text fields laid out
        /// like the bill-to block.
        /// </summary>
        public string? ShipToNameId { get; set; }
        public Name? ShipToName { get; set; }

        public string? ShipToFirstName { get; set; }
        public string? ShipToLastName { get; set; }
        public string? ShipToFullName { get; set; }
        public string? ShipToCompany { get; set; }
        public string? ShipToAddress1 { get; set; }
        public string? ShipToAddress2 { get; set; }
        public string? ShipToState { get; set; }
        public string? ShipToCity { get; set; }
        public string? ShipToCountry { get; set; }
        public string? ShipToPostalCode { get; set; }
        public bool? ShipToSetAsDefault { get; set; }

        #endregion

        public string? TaxStatus { get; set; }

        public string? ShipVia { get; set; }
        public string? CustomerPoNumber { get; set; }
        public string? Terms { get; set; }
        public string? Remark { get; set; }
        /// <summary>
        /// New orders start as drafts.
        /// </summary>
        public bool IsDraft { get; set; } = true;

        public List<SalesOrderLineItem> LineItems { get; set; } = new();
        


    }

    public class SalesOrderLineItem : BaseModel
    {
        public Guid Id { get; set; }

        public long LineNum { get; set; }

        /// <summary>
        /// HotChocolate's GraphQLIgnore keeps the back-reference to the order out of the GraphQL
        /// schema, here and on the navigation below.
        /// </summary>
        [GraphQLIgnore]
        public Guid SalesOrderId { get; set; }
        [GraphQLIgnore] public SalesOrder? SalesOrder { get; set; }

        public string? ItemId { get; set; }
        public Item? Item { get; set; }
        
        public string? Description { get; set; }
        public decimal? Ordered { get; set; }
        public decimal? Shipped { get; set; }
        public string? Unit { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// Stored rather than computed from Ordered or Shipped and Price.
        /// </summary>
        public decimal? Amount { get; set; }
    }

    public class SalesOrderLineItemView : SalesOrderLineItem
    {
        /// <summary>
        /// Hides the base SalesOrder property; code that holds the object as a SalesOrderLineItem
        /// still sees the base property, not this one.
        /// </summary>
        public SalesOrderView? SalesOrder { get; set; }
    }

    public class SalesOrderView : SalesOrder
    {
        /// <summary>
        /// The setter is private and nothing in the class assigns it, so callers can only read it.
        /// </summary>
        public decimal OrderTotal { get; private set; }
        /// <summary>
        /// A list separate from the base LineItems; seen as a SalesOrder, the object exposes the
        /// base list, which also starts empty.
        /// </summary>
        public new List<SalesOrderLineItemView> LineItems { get; set; } = new();
    }
}
