/*
 * GraphQL query fields that add invoice reads to the Queries type, each guarded by the
 * "InvoicesRead" policy. Every resolver gets a DbContext from CompanyDbFactory and reads invoices
 * from it. The fields cover a paged, filterable and sortable invoice list, lookup by id, distinct
 * bill-code and ship-via lists, and a daily sales summary built from invoice detail lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.Server.Core.Services;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.GraphQL.Queries.Invoices
{
    [ExtendObjectType(typeof(Queries))]
    public class InvoiceQueries
    {
        /// <summary>
        /// Returns true whenever the policy lets the call through, so a client can check its access
        /// with a cheap query.
        /// </summary>
        [Authorize(Policy = "InvoicesRead")]
        public bool? CanViewInvoices() => true;

        /// <summary>
        /// The IQueryable is returned unexecuted so the filtering, sorting and paging middleware
        /// can add to it before it runs; pages hold 50 rows by default and at most 100.
        /// </summary>
        [Authorize(Policy = "InvoicesRead")]
        [UsePaging(MaxPageSize = 100, DefaultPageSize = 50, IncludeTotalCount = true)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Invoice> Invoices([Service] CompanyDbFactory factory)
            => factory.CreateDbContext().Invoice.AsNoTracking();
        
        /// <summary>
        /// FindAsync looks up the primary key; a missing id becomes an ArgumentException whose
        /// message includes the id.
        /// </summary>
        [Authorize(Policy = "InvoicesRead")]
        public async Task<Invoice> Invoice(long id, [Service] CompanyDbFactory factory)
            => await factory.CreateDbContext().Invoice.FindAsync(id) ?? throw new ArgumentException($"Invalid invoice id '{id}'");
        
        /// <summary>
        /// Distinct codes are sorted by their lowercase form, and null or empty codes are dropped.
        /// </summary>
        [Authorize(Policy = "InvoicesRead")]
        public Task<List<string>> InvoiceBillCodes([Service] CompanyDbFactory factory)
            => factory.CreateDbContext().Invoice
                .Select(i => i.BillCode)
                .Distinct()
                .OrderBy(b => b.ToLower())
                .Where(b => !string.IsNullOrEmpty(b))
                .ToListAsync();

        [Authorize(Policy = "InvoicesRead")]
        public Task<List<string>> InvoiceShipVia([Service] CompanyDbFactory factory)
            => factory.CreateDbContext().Invoice
                .Select(i => i.ShipVia)
                .Distinct()
                .OrderBy(i => i.ToLower())
                .Where(s => !string.IsNullOrEmpty(s))
                .ToListAsync();

        [Authorize(Policy = "InvoicesRead")]
        public async Task<DailySalesStatistics> InvoicesDailyStatisticsAsync([Service] CompanyDbFactory factory, DateTime date)
        {
            // This context serves the two grouped queries and the GL account lookup; the counts
            // and the sum below each create a new context.
            var db = factory.CreateDbContext();

            // Only invoices whose Date exactly equals the argument count. Quantity and amount are
            // summed only over lines with a non-empty Unit: lines (2, 10) and (3, 5) with units
            // plus (9, 40) without one give quantity 5 and amount 15.
            var categories = await db.Invoice
                .Where(i => i.Date == date)
                .Include(i => i.Details).ThenInclude(d => d.Item)
                .SelectMany(i => i.Details)
                .GroupBy(d => new { d.ItemId, d.Item.Description})
                .Select(d => new QuantityAndAmount(
                    d.Key.ItemId,
                    d.Key.Description,
                    d.Where(i => !string.IsNullOrEmpty(i.Unit)).Sum(i => i.SellQuantity),
                    d.Where(i => !string.IsNullOrEmpty(i.Unit)).Sum(i => i.Amount)))
                .ToListAsync();

            // Drops groups whose totals are not positive or whose name is empty; evaluation is
            // deferred until it is enumerated.
            var cat = categories
                .Where(d => d.Quantity > 0 && d.Amount > 0 && d.Name != "");

            // Same totals grouped by GL account; Name holds the account id as text and Description
            // is filled in later.
            var accounts = await db.Invoice
                .Where(i => i.Date == date)
                .Include(i => i.Details)
                .SelectMany(i => i.Details)
                .GroupBy(d => d.GlAccountId)
                .Select(d => new QuantityAndAmount(
                    d.Key.ToString(),
                    "",
                    d.Where(i => !string.IsNullOrEmpty(i.Unit)).Sum(i => i.SellQuantity),
                    d.Where(i => !string.IsNullOrEmpty(i.Unit)).Sum(i => i.Amount)))
                .ToListAsync();

            var acc = accounts
                .Where(d => d.Quantity > 0 && d.Amount > 0 && d.Name != "")
                .ToList();
                
            // Account names are matched by comparing ids as strings; an id with no match gets an
            // empty description.
            var glIds = acc.Select(gl => gl.Name).ToList();
            var glAccounts = await db.GlAccount.Where(gl => glIds.Contains(gl.Id.ToString())).ToListAsync();
            acc.ForEach(l => l.Description = glAccounts.FirstOrDefault(a => a.Id.ToString() == l.Name)?.Name ?? "");

            // Null is returned when no category or no account has positive totals.
            if (!cat.Any() || !acc.Any())
            {
                return null;
            }

            var mostQuantityCategory = cat.OrderByDescending(i => i.Quantity).First();
            var mostAmountCategory   = cat.OrderByDescending(i => i.Amount).First();
            var mostQuantityAccount  = acc.OrderByDescending(i => i.Quantity).First();
            var mostAmountAccount    = acc.OrderByDescending(i => i.Amount).First();
            var customers            = await factory.CreateDbContext().Invoice.Where(i => i.Date == date).Select(i => i.CustomerId).Distinct().CountAsync();
            var invoices             = await factory.CreateDbContext().Invoice.Where(i => i.Date == date).CountAsync();
            var sum                  = await factory.CreateDbContext().Invoice.Where(i => i.Date == date).SumAsync(i => i.TotalInvoice);
            
            return new DailySalesStatistics(mostQuantityCategory, mostAmountCategory, mostQuantityAccount, mostAmountAccount)
            {
                UniqueInvoiceCustomers = customers,
                Invoices = invoices,
                InvoicesSum = sum
            };
        }
    }
}
