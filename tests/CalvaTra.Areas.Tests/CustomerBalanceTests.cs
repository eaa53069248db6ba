/*
 * Seeds one customer whose posted balance disagrees with its only open invoice, then uses the
 * company's report route and GraphQL endpoint as a signed-in system administrator. The
 * fix-balances request must rewrite the posted balance from the open invoice. A single GraphQL
 * query then checks both the cash projection and the keyword search against the same seeded rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalvaTra.Areas.Tests
{
    /// <summary>
    /// The database functions on a migrated company: fixing posted balances, the cash projection
    /// (resolve_name) and the keyword search (the search-terms tables).
    /// </summary>
    public class CustomerBalanceTests : IClassFixture<AreasApp>
    {
        private readonly AreasApp app;

        public CustomerBalanceTests(AreasApp app) => this.app = app;

        [Fact]
        public async Task PostedBalanceIsFixedOpenInvoiceIsProjectedAndTheCustomerIsFoundByKeyword()
        {
            using (var db = app.CompanyDb())
            {
                db.Customer.Add(new Customer { Id = "FB1", Name = "Fixbalance Hardware" });
                // 999 is a value no invoice supports, so a later balance of 120 can only come from
                // the fix recomputing it from invoice 9001.
                db.Add(new CustomerPosted { Id = "FB1", Balance = 999m });
                db.Invoice.Add(new Invoice { Id = 9001, CustomerId = "FB1", TotalInvoice = 120m, DueDate = DateTime.Now.AddDays(10) });
                await db.SaveChangesAsync();
            }
            // This test signs in its own user holding the SystemAdmin claim, instead of the shared
            // claimless user from SignedInClientAsync.
            await app.AddUserAsync("balances-admin@example.com", new Claim("SystemAdmin", "true"));
            var client = app.CompanyClient();
            Assert.Equal(HttpStatusCode.Redirect, (await AreasApp.SignInAsync(client, "balances-admin@example.com")).StatusCode);

            // The start and end customer ids are both FB1, so the range covers only the seeded
            // customer.
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/reports/customers/fixbalances?startCustomerId=FB1&endCustomerId=FB1")).StatusCode);
            using (var db = app.CompanyDb())
                Assert.Equal(120m, (await db.Set<CustomerPosted>().AsNoTracking().SingleAsync(p => p.Id == "FB1")).Balance);

            // One request carries both queries. The invoice is due ten days out, and the search
            // term is all lower case while the stored name is capitalized.
            var response = await client.PostAsJsonAsync("/graphql", new
            {
                query = @"{ cashProjectionCustomerInvoicesSummary(daysPerPeriod: 30) { period openInvoices { invoiceId balance } }
                    customerSearch(searchBy: ""fixbalance"") { nodes { id } } }"
            });
            var result = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
            Assert.False(result.TryGetProperty("errors", out var errors), errors.ToString());
            var data = result.GetProperty("data");
            // Open invoices from every period are flattened into one sequence, so the check does
            // not depend on which 30-day period holds the invoice.
            var open = data.GetProperty("cashProjectionCustomerInvoicesSummary").EnumerateArray().SelectMany(p => p.GetProperty("openInvoices").EnumerateArray());
            Assert.Contains(open, i => i.GetProperty("invoiceId").GetInt64() == 9001 && i.GetProperty("balance").GetDecimal() == 120m);
            Assert.Equal("FB1", data.GetProperty("customerSearch").GetProperty("nodes").EnumerateArray().Single().GetProperty("id").GetString());
        }
    }
}
