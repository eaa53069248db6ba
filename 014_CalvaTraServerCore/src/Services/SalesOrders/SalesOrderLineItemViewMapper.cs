/*
 * Copies a sales order line item view onto a SalesOrderLineItem, field by field, either into a new
 * instance or into an existing one.
 */
using CalvaTra.DataModels.SalesOrders;

namespace CalvaTra.Server.Core.Services.SalesOrders
{
    public class SalesOrderLineItemViewMapper : SolidMapper.IMapper<SalesOrderLineItemView, SalesOrderLineItem>
    {
        public  SalesOrderLineItem Map(SalesOrderLineItemView source)
        {
            // The one-argument form builds a fresh target and hands it to the two-argument
            // overload, so both forms share one field list.
            var target = new SalesOrderLineItem();
            Map(source, target);
            return target;
        }

        public void Map(SalesOrderLineItemView source, SalesOrderLineItem target)
        {
            target.Id = source.Id;
            target.LineNum = source.LineNum;
            target.SalesOrderId = source.SalesOrderId;
            target.ItemId = source.ItemId;
            target.Description = source.Description;
            target.Ordered = source.Ordered;
            // A null Shipped quantity on the view becomes 0 on the entity.
            target.Shipped = source.Shipped ?? 0;
            target.Unit = source.Unit;
            target.Price = source.Price;
            target.Amount = source.Amount;
            
            target.Added = source.Added;
            target.Updated = source.Updated;
        }
    }
}
