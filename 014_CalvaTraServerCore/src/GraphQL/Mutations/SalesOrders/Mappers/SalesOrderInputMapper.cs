/*
 * Turns create and update inputs into SalesOrderView objects. The one-argument Map builds a new
 * view and fills it through the two-argument Map, which overwrites an existing view in place.
 * Every input field is written whether it is null or not, so an update that omits a field clears
 * it on the view. The view's Id is never assigned here.
 */
using System.Linq;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.Server.Core.GraphQL.Mutations.SalesOrders.Inputs;

namespace CalvaTra.Server.Core.GraphQL.Mutations.SalesOrders.Mappers
{
    /// <summary>
    /// Copies a sales order input onto a sales order view field by field; the line items are replaced by
    /// the input's, numbered in their order.
    /// </summary>
    public class SalesOrderInputMapper
    {
        public SalesOrderView Map(SalesOrderAddInput source)
        {
            var target = new SalesOrderView();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// To update an order, pass the loaded view. Its existing line items are discarded and
        /// replaced, not merged.
        /// </summary>
        public void Map(SalesOrderAddInput source, SalesOrderView target)
        {
            target.WebStoreId = source.WebStoreId;
            target.WebStoreOrderNumber = source.WebStoreOrderNumber;
            target.Date = source.Date;
            target.DeliveryDate = source.DeliveryDate;
            target.BillToCustomerId = source.BillToCustomerId;
            target.BillToFirstName = source.BillToFirstName;
            target.BillToLastName = source.BillToLastName;
            target.BillToFullName = source.BillToFullName;
            target.BillToCompany = source.BillToCompany;
            target.BillToAddress1 = source.BillToAddress1;
            target.BillToAddress2 = source.BillToAddress2;
            target.BillToState = source.BillToState;
            target.BillToCity = source.BillToCity;
            target.BillToCountry = source.BillToCountry;
            target.BillToPostalCode = source.BillToPostalCode;
            target.BillToSetAsDefault = source.BillToSetAsDefault;
            target.ShipToNameId = source.ShipToNameId;
            target.ShipToFirstName = source.ShipToFirstName;
            target.ShipToLastName = source.ShipToLastName;
            target.ShipToFullName = source.ShipToFullName;
            target.ShipToCompany = source.ShipToCompany;
            target.ShipToAddress1 = source.ShipToAddress1;
            target.ShipToAddress2 = source.ShipToAddress2;
            target.ShipToState = source.ShipToState;
            target.ShipToCity = source.ShipToCity;
            target.ShipToCountry = source.ShipToCountry;
            target.ShipToPostalCode = source.ShipToPostalCode;
            target.ShipToSetAsDefault = source.ShipToSetAsDefault;
            target.TaxStatus = source.TaxStatus;
            target.ShipVia = source.ShipVia;
            target.CustomerPoNumber = source.CustomerPoNumber;
            target.Terms = source.Terms;
            target.Remark = source.Remark;
            target.IsDraft = source.IsDraft;
            // A null LineItems list counts as empty, so the view ends with an empty list, not
            // null. Lines are numbered by position: three input lines become LineNum 1, 2 and 3,
            // whatever the old lines were numbered. SalesOrderId is read from target.Id as it
            // stands when Map runs, so a new view's lines get whatever Id the new view holds at
            // that point.
            target.LineItems = (source.LineItems ?? new()).Select((l, i) => new SalesOrderLineItemView
            {
                LineNum = i + 1,
                SalesOrderId = target.Id,
                ItemId = l.ItemId,
                Description = l.Description,
                Ordered = l.Ordered,
                Shipped = l.Shipped,
                Unit = l.Unit,
                Price = l.Price,
                Amount = l.Amount
            }).ToList();
        }
    }
}
