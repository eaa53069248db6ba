/*
 * Inputs for creating and updating sales orders, each with its line items; the update form adds
 * the order's Guid Id. Nearly every field is nullable, and SalesOrderInputMapper writes each of
 * them onto a SalesOrderView whether it is set or not.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.Server.Core.GraphQL.Mutations.SalesOrders.Inputs
{
    /// <summary>The fields of a sales order that a caller sets (SalesOrder without its keys and navigations).</summary>
    public class SalesOrderAddInput
    {
        public Guid? WebStoreId { get; set; }
        public string? WebStoreOrderNumber { get; set; }
        public DateTimeOffset? Date { get; set; }
        public DateTimeOffset? DeliveryDate { get; set; }
        public string? BillToCustomerId { get; set; }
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
        public string? ShipToNameId { get; set; }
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
        public string? TaxStatus { get; set; }
        public string? ShipVia { get; set; }
        public string? CustomerPoNumber { get; set; }
        public string? Terms { get; set; }
        public string? Remark { get; set; }
        /// <summary>
        /// New orders default to draft. This field is not nullable and the mapper always copies it,
        /// so an update that omits it sets the order back to draft.
        /// </summary>
        public bool IsDraft { get; set; } = true;
        /// <summary>
        /// Starts empty. The mapper replaces the view's line items with these and numbers them from
        /// 1 in list order.
        /// </summary>
        public List<SalesOrderLineItemInput> LineItems { get; set; } = new();
    }

    public class SalesOrderUpdateInput : SalesOrderAddInput
    {
        /// <summary>
        /// SalesOrderInputMapper does not copy this Id onto the view.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// One line of an order. It has no line number, because the mapper assigns LineNum from the
    /// line's position.
    /// </summary>
    public class SalesOrderLineItemInput
    {
        public string? ItemId { get; set; }
        public string? Description { get; set; }
        public decimal? Ordered { get; set; }
        public decimal? Shipped { get; set; }
        public string? Unit { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// Taken as given; nothing here works Amount out from Ordered and Price.
        /// </summary>
        public decimal? Amount { get; set; }
    }
}
