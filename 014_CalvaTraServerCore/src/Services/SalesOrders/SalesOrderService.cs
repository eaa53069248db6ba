using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Services.SalesOrders
{
    /// <summary>
    /// Stores the sales orders of the request's company: a view in, the stored order (numbered, with
    /// its numbered lines and total) out.
    /// </summary>
    public class SalesOrderService
    {
        private static readonly PropertyInfo[] orderFields = typeof(SalesOrder)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(p => p.CanWrite && (p.PropertyType.IsValueType || p.PropertyType == typeof(string)))
            .ToArray();

        private readonly CompanyDbContext context;
        private readonly SalesOrderLineItemViewMapper lineMapper;

        public SalesOrderService(CompanyDbContext context, SalesOrderLineItemViewMapper lineMapper)
        {
            this.context = context;
            this.lineMapper = lineMapper;
        }

        public async Task<SalesOrderView> FindByIdAsync(Guid id, bool includeLineItems)
        {
            var orders = context.SalesOrders.AsNoTracking();
            if (includeLineItems)
                orders = orders.Include(o => o.LineItems);
            var order = await orders.FirstOrDefaultAsync(o => o.Id == id);
            if (order == null)
                return null;

            var view = new SalesOrderView();
            Copy(order, view);
            view.Added = order.Added;
            view.Updated = order.Updated;
            view.LineItems = order.LineItems.OrderBy(l => l.LineNum).Select(l => new SalesOrderLineItemView
            {
                Id = l.Id,
                LineNum = l.LineNum,
                SalesOrderId = l.SalesOrderId,
                SalesOrder = view,
                ItemId = l.ItemId,
                Description = l.Description,
                Ordered = l.Ordered,
                Shipped = l.Shipped,
                Unit = l.Unit,
                Price = l.Price,
                Amount = l.Amount,
                Added = l.Added,
                Updated = l.Updated
            }).ToList();
            typeof(SalesOrderView).GetProperty(nameof(SalesOrderView.OrderTotal)).SetValue(view, view.LineItems.Sum(l => l.Amount ?? 0));
            return view;
        }

        public async Task<SalesOrderView> AddAsync(SalesOrderView view)
        {
            var order = new SalesOrder();
            Copy(view, order);
            if (order.Id == Guid.Empty)
                order.Id = Guid.NewGuid();
            order.Num = (await context.SalesOrders.MaxAsync(o => (long?)o.Num) ?? 0) + 1;
            order.Added = order.Updated = DateTime.Now;
            AddLines(order, view);
            context.SalesOrders.Add(order);
            await context.SaveChangesAsync();
            return await FindByIdAsync(order.Id, true);
        }

        public async Task<SalesOrderView> UpdateAsync(SalesOrderView view)
        {
            var order = await context.SalesOrders.Include(o => o.LineItems).FirstOrDefaultAsync(o => o.Id == view.Id);
            if (order == null)
                return null;
            var num = order.Num;
            Copy(view, order);
            order.Num = num;
            order.Updated = DateTime.Now;
            context.SalesOrderLineItems.RemoveRange(order.LineItems);
            order.LineItems.Clear();
            await context.SaveChangesAsync();
            AddLines(order, view);
            await context.SaveChangesAsync();
            return await FindByIdAsync(order.Id, true);
        }

        public async Task<bool> DeleteAsync(Guid id)
        {
            var order = await context.SalesOrders.Include(o => o.LineItems).FirstOrDefaultAsync(o => o.Id == id);
            if (order == null)
                return false;
            context.SalesOrderLineItems.RemoveRange(order.LineItems);
            context.SalesOrders.Remove(order);
            await context.SaveChangesAsync();
            return true;
        }

        private void AddLines(SalesOrder order, SalesOrderView view)
        {
            foreach (var line in view.LineItems)
            {
                var item = lineMapper.Map(line);
                if (item.Id == Guid.Empty)
                    item.Id = Guid.NewGuid();
                item.SalesOrderId = order.Id;
                item.Added = item.Added == default ? DateTime.Now : item.Added;
                item.Updated = DateTime.Now;
                order.LineItems.Add(item);
            }
        }

        private static void Copy(SalesOrder source, SalesOrder target)
        {
            foreach (var field in orderFields)
                field.SetValue(target, field.GetValue(source));
        }
    }
}
