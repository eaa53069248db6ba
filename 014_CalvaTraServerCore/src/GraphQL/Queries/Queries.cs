/*
 * Exposes the read side of the GraphQL API as resolver methods that HotChocolate turns into root
 * query fields, each gated by a named authorization policy where an attribute is present. Most
 * resolvers create a fresh database context from the injected company factory or the application
 * context factory. List fields hand back an unexecuted query, so the paging, filtering, sorting
 * and projection middleware named in their attributes is folded into the SQL. Statistics fields
 * aggregate in the database and some then regroup or sort the rows in memory, while the two cash
 * projection fields both run one raw SQL helper. The remaining fields delegate to injected
 * services for reports, licensing, maps, legacy server processes and user or group policies, and
 * no field depends on another being called first.
 */
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Licensing;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.GraphQL.Mutations;
using CalvaTra.Server.Core.GraphQL.Queries.Contacts.Models;
using CalvaTra.Server.Core.GraphQL.Queries.LegacyServers.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Reports.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Setup.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.DTOs;
using CalvaTra.Server.Core.Services.LegacyServers;
using CalvaTra.Server.Core.Services.Licensing;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.GraphQL.DTOs;
using CalvaTra.Server.Features.Mapping;
using Dapper;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Data;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using HotChocolate.Types.Relay;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    /// <summary>
    /// Has no fields: every dependency arrives through a [Service] parameter of the resolver that
    /// needs it, so concurrent requests share nothing held by this type.
    /// </summary>
    public class Queries
    {
        #region Bills

        /// <summary>
        /// check if user has read ability for bills
        /// </summary>
        /// <returns>true or false</returns>
        [Authorize(Policy = "BillsRead")]
        public bool? CanViewBills()
        {
            // Acts as a permission probe. The body runs only after the BillsRead policy passes, so
            // a client reads true when allowed and gets an authorization error otherwise. The
            // nullable return type lets that error null out just this field instead of the
            // enclosing result.
            return true;
        }

        #endregion

        #region Customer
        /// <summary>
        /// check if user has read ability for customers
        /// </summary>
        /// <returns>true or false</returns>
        [Authorize(Policy = "CustomersRead")]
        public bool? GetCanViewCustomers()
        {
            // Same probe pattern for CustomersRead; HotChocolate drops the Get prefix, so the
            // field is exposed as canViewCustomers.
            return true;
        }
        /// <summary>
        /// retrieves a single customer by the input id
        /// </summary>
        /// <param name="id">string</param>
        /// <param name="factory">DI</param>
        /// <returns>single Customer</returns>
        [Authorize(Policy = "CustomersRead")]
        [UseFirstOrDefault]
        public IQueryable<Customer> Customer([Service] CompanyDbFactory factory, string id)
        {
            // Returns an unexecuted query narrowed to one id; the UseFirstOrDefault middleware
            // runs it and yields the matching customer, or null when no row has that id. No
            // tracking is needed because nothing is saved from this context.
            var context = factory.CreateDbContext();
            return context.Customer.Where(c => c.Id == id).AsNoTracking();
        }

        /// <summary>
        /// retrieve a list of customers
        /// </summary>
        /// <param name="factory"></param>
        /// <returns>list of customers</returns>
        [Authorize(Policy = "CustomersRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Customer> Customers([Service] CompanyDbFactory factory)
        {
            // Hands the whole table back as a query; the middleware applies the request's filters
            // and sort order and then pages, 50 rows by default and at most 200 per request, all
            // within the generated SQL.
            var context = factory.CreateDbContext();
            return context.Customer.AsNoTracking();
        }
        /// <summary>
        /// retrieves a list of customers based on the searchBy value
        /// </summary>
        /// <param name="factory">DI</param>
        /// <param name="searchBy">search string</param>
        /// <returns>list of Customer</returns>
        [Authorize(Policy = "CustomersRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseSorting]
        public IQueryable<Customer> CustomerSearch([Service] CompanyDbFactory factory, string searchBy)
        {
            var context = factory.CreateDbContext();
            // A null, empty or whitespace-only search skips the search SQL and returns every
            // customer ordered by id, so paging still has a stable order.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return context.Customer.OrderBy(c => c.Id);
            }
            else
            {
                // GenerateSearchSql builds SQL text plus a separate parameter list for the search
                // string. FromSqlRaw runs that text with those parameters and EF composes the
                // sorting and paging around it, so the generated statement has to select complete
                // Customer rows.
                SearchHelperResults searchResults = context.GenerateSearchSql<Customer>(searchBy);
                return context.Customer.FromSqlRaw(searchResults.Sql, searchResults.Parameters).AsNoTracking();
            }
        }
        /// <summary>
        /// calculate the total count of customers in database
        /// </summary>
        /// <param name="factory">DI</param>
        /// <returns>total count of customers</returns>
        [Authorize(Policy = "CustomersRead")]
        public async Task<long?> CustomerCount([Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            // Counts every customer row as a 64-bit count; no filter is applied.
            var count = await context.Customer.LongCountAsync();

            return count;
        }
        /// <summary>
        /// CUstomer type summary
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="includeBlank"></param>
        /// <returns></returns>
        [Authorize(Policy = "CustomersRead")]
        public async Task<List<LabeledStatisticValue>> CustomerTypeCounts(
            [Service]CompanyDbFactory factory, bool includeBlank = true)
        {
            var context = factory.CreateDbContext();
            // Groups by type id together with its description so each label keeps its id, and
            // groups come back largest first. The Include makes the description navigation
            // available. With includeBlank false, customers whose type id is null or empty are
            // dropped before grouping.
            var results = await context.Customer
                .Include(c => c.CustomerType)
                .Where(c => includeBlank || (c.CustomerTypeId != null && c.CustomerTypeId != ""))
                .GroupBy(c => new { c.CustomerTypeId, c.CustomerType.Description })
                .OrderByDescending(g => g.Count())
                .Select(g => new LabeledStatisticValue(g.Key.Description, g.LongCount(), g.Key.CustomerTypeId))
                .ToListAsync();

            // Zero or one group yields an empty list rather than a breakdown with a single slice.
            if (results.Count > 1)
            {
                long sum = 0;
                // Total across all groups, used for the ten-percent cut below.
                results.ForEach(c => sum += c.Value);
                var labels = new List<string>();
                var ids = new List<string>();

                long otherCount = 0;

                List<LabeledStatisticValue> newResults = new List<LabeledStatisticValue>();

                foreach (var result in results)
                {
                    // Groups below a tenth of the total, using integer division, are folded into
                    // one combined entry. Example: counts 50, 30, 15 and 5 give sum 100 and
                    // threshold 10, so only the group of 5 is folded and 50, 30 and 15 stay as
                    // they are.
                    if (result.Value < (sum / 10))
                    {
                        // Null or empty labels and ids are left out of the joined text, but their
                        // counts still go into otherCount.
                        if (!string.IsNullOrEmpty(result.Label))
                        {
                            labels.Add(result.Label);
                        }
                        if (!string.IsNullOrEmpty(result.Id))
                        {
                            ids.Add(result.Id);
                        }

                        otherCount += result.Value;
                    }
                    else
                    {
                        // Groups at or above the threshold keep their place in the largest-first
                        // order.
                        newResults.Add(result);
                    }
                }

                // The combined entry is appended last and only when something was folded. Two
                // folded types labelled X and Y with ids x and y produce the label "X, Y" and the
                // id "x, y".
                if (otherCount > 0)
                {
                    newResults.Add(new LabeledStatisticValue(string.Join(", ", labels), otherCount, string.Join(", ", ids)));
                }

                return newResults;
            }
            else
            {
                return new List<LabeledStatisticValue>();
            }
        }
        /// <summary>
        /// CUstomer regioln summaru
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="region"></param>
        /// <param name="qtyResults"></param>
        /// <param name="includeBlank"></param>
        /// <returns></returns>
        [Authorize(Policy = "CustomersRead")]
        public async Task<List<StatisticValue>> CustomerRegionCounts(
            [Service]CompanyDbFactory factory, CustomerRegionOptions? region, int qtyResults = 10, bool includeBlank = true)
        {
            var context = factory.CreateDbContext();
            // Groups by state, city or zip id. A null region fails both checks and groups by zip
            // id, as Zip does. Customers without a zip code fall under a null key, shown as "(not
            // set)", unless includeBlank is false, which drops null or empty zip ids first. Only
            // the qtyResults largest groups are returned, 10 by default.
            var results = await context.Customer
                .Include(c => c.ZipCode)
                .Where(c => includeBlank || (c.ZipCodeId != null && c.ZipCodeId != ""))
                .GroupBy(c => region == CustomerRegionOptions.State ? c.ZipCode.State : (region == CustomerRegionOptions.City ? c.ZipCode.City : c.ZipCode.Id))
                .OrderByDescending(g => g.Count())
                .Select(g => new StatisticValue(g.Key ?? "(not set)", g.Count()))
                .Take(qtyResults)
                .ToListAsync();

            return results;
        }
        /// <summary>
        /// customer repeat new
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="period"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        [Authorize(Policy = "CustomersRead")]
        public Task<IEnumerable<StatisticValue>> CustomerRepeatNewCounts(
            [Service]CompanyDbFactory factory,
            CustomerRepeatNewCountPeriod period = CustomerRepeatNewCountPeriod.Month,
            CustomerRepeatNewCountMode mode = CustomerRepeatNewCountMode.REPEAT)
        {


            // Month mode looks back two years and Year mode fifteen. Either start is then moved to
            // the first day of that month, not of that year.
            DateTime additionalFrom = (period == CustomerRepeatNewCountPeriod.Month) ? DateTime.Now.AddYears(-2) : DateTime.Now.AddYears(-15);
            DateTime from = new DateTime(additionalFrom.Year, additionalFrom.Month, 1);

            // periodName feeds date_trunc and periodFormat feeds to_char, so each bucket id is the
            // first day of its month or year written as text, which sorts chronologically in the
            // ORDER BY.
            string periodName = (period == CustomerRepeatNewCountPeriod.Month) ? "month" : "year";
            string periodFormat = (period == CustomerRepeatNewCountPeriod.Month) ? "YYYY-MM-01" : "YYYY-01-01";
            // REPEAT compares with '>', so a customer counts in any period after the one holding
            // its setup date, and through newModeFilter also in every period when it has no setup
            // date. NEW compares with '=', so a customer counts only in its setup period. Example,
            // monthly: a customer set up in March and invoiced in March and May counts as new in
            // March and as repeat in May.
            char periodMode = (mode == CustomerRepeatNewCountMode.REPEAT) ? '>' : '=';
            string newModeFilter = (mode == CustomerRepeatNewCountMode.REPEAT) ?
              "OR c.setup_date IS NULL" : "";


            // COUNT(DISTINCT c.id) counts each customer once per bucket, however many invoices it
            // has there. Buckets with no qualifying invoices are absent rather than zero. The
            // LATERAL subquery computes the bucket id once so GROUP BY and ORDER BY can both use
            // it.
            var sql = $@"SELECT d.id, COUNT(DISTINCT c.id) AS value
FROM customer c
	JOIN invoice i on i.customer_id = c.id,
	LATERAL (SELECT to_char(date_trunc('{periodName}', i.date), '{periodFormat}') AS id) d
WHERE i.date >= '{from}' AND (date_trunc('{periodName}', i.date) {periodMode} date_trunc('{periodName}', c.setup_date) {newModeFilter})
GROUP BY d.id
ORDER BY d.id";
            // Dapper runs the text on the context's underlying connection, opening it if it is
            // closed, and maps the id and value columns onto StatisticValue.
            var dbConnection = factory.CreateDbContext().Database.GetDbConnection();

            return dbConnection.QueryAsync<StatisticValue>(sql);
        }
        /// <summary>
        /// CUstomer repeat new count mode
        /// </summary>
        public enum CustomerRepeatNewCountMode { REPEAT, NEW }
        /// <summary>
        /// CUstomer repeat new count preiod.
        /// </summary>
        public enum CustomerRepeatNewCountPeriod { Month, Year }
        /// <summary>
        /// CUsromer region option
        /// </summary>
        public enum CustomerRegionOptions { Zip, City, State };
        /// <summary>
        /// customer invoice statistics
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="type"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "InvoicesRead")]
        public async Task<List<CustomerSalesStatistic>> CustomerInvoiceStatisticsAsync(
            DateTime startDate, DateTime endDate, SalesType type,
            [Service] CompanyDbFactory factory)
        {
            // WorkOrder reads work orders and any other SalesType reads invoices; both branches
            // build the same shape. A row counts when its day falls on or after startDate's day
            // and before endDate's day, so endDate itself is excluded and null dates never count.
            // The field is exposed without the Async suffix.
            if (type == SalesType.WorkOrder)
            {
                // Each group is one customer with its name and the X and Y of its first location's
                // coordinates, or 0 when it has no location or that location lacks coordinates.
                // Total sums TotalInvoice and the int cast drops any fraction, while Invoices
                // counts the rows in the group.
                return await factory.CreateDbContext().WorkOrder
                  .Where(i => i.Date.HasValue && i.Date.Value.Date >= startDate.Date && i.Date.Value.Date < endDate.Date)
                  .Include(i => i.Customer)
                  .ThenInclude(c => c.Locations)
                  .GroupBy(i => new
                  {
                      i.CustomerId,
                      i.Customer.Name,
                      X = i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null ? i.Customer.Locations.First().Coordinates.X : 0d,
                      Y = i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null ? i.Customer.Locations.First().Coordinates.Y : 0d,
                  })
                  .Select(i => new CustomerSalesStatistic()
                  {
                      Total = (int)i.Sum(t => t.TotalInvoice),
                      CustomerName = i.Key.Name,
                      Invoices = i.Count(),
                      CoordinateX = i.Key.X,
                      CoordinateY = i.Key.Y
                  })
                  .ToListAsync();
            }
            else
            {
                // Same grouping and totals as the work order branch, taken over invoices.
                return await factory.CreateDbContext().Invoice
                  .Where(i => i.Date.HasValue && i.Date.Value.Date >= startDate.Date && i.Date.Value.Date < endDate.Date)
                  .Include(i => i.Customer)
                  .ThenInclude(c => c.Locations)
                  .GroupBy(i => new
                  {
                      i.CustomerId,
                      i.Customer.Name,
                      X = i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null ? i.Customer.Locations.First().Coordinates.X : 0d,
                      Y = i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null ? i.Customer.Locations.First().Coordinates.Y : 0d,
                  })
                  .Select(i => new CustomerSalesStatistic()
                  {
                      Total = (int)i.Sum(t => t.TotalInvoice),
                      CustomerName = i.Key.Name,
                      Invoices = i.Count(),
                      CoordinateX = i.Key.X,
                      CoordinateY = i.Key.Y
                  })
                  .ToListAsync();
            }
        }
        /// <summary>
        /// customer sales by month
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        [Authorize(Policy = "CustomersRead")]
        public async Task<List<StatisticValue>> CustomerSalesByMonth([Service] CompanyDbFactory factory, string customerId)
        {
            // The window starts on the first day of the month eleven months back, so it covers the
            // current month and the eleven before it, at most twelve buckets. Example: during a
            // July, firstMonth falls in the previous August and from is the first of that August.
            var now = DateTime.Now;
            var firstMonth = now.AddMonths(-11);
            var from = new DateTime(firstMonth.Year, firstMonth.Month, 1);
            // Sums one customer's invoice totals per year and month. Each label is the year, a
            // dash and the two-digit month, so March gives a label ending in -03. Months with no
            // invoices are missing rather than zero.
            var results = await factory.CreateDbContext().Invoice
              .Where(i => i.CustomerId == customerId)
              .Where(i => i.Date.HasValue && i.Date.Value >= from.Date)
              .OrderBy(i => i.Date)
              .GroupBy(i => new { Month = i.Date.Value.Month, Year = i.Date.Value.Year })
              .Select(g => new StatisticValue(
                  string.Format("{0}-{1}", g.Key.Year, g.Key.Month.ToString().PadLeft(2, '0')),
                  Convert.ToInt64(g.Sum(s => s.TotalInvoice))))
              .ToListAsync();
            // The OrderBy before GroupBy does not fix the order of the grouped rows, so labels are
            // sorted here; zero padding makes string order match calendar order.
            results.Sort((a, b) => String.Compare(a.Id, b.Id));
            return results;
        }
        /// <summary>
        /// customer orders by month
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        [Authorize(Policy = "CustomersRead")]
        public async Task<List<StatisticValue>> CustomerOrdersByMonth([Service] CompanyDbFactory factory, string customerId)
        {
            // Same twelve-month window and labelling as CustomerSalesByMonth, but summing
            // TotalInvoice over the customer's work orders.
            var now = DateTime.Now;
            var firstMonth = now.AddMonths(-11);
            var from = new DateTime(firstMonth.Year, firstMonth.Month, 1);
            var results = await factory.CreateDbContext().WorkOrder
              .Where(w => w.CustomerId == customerId)
              .Where(w => w.Date.HasValue && w.Date.Value >= from.Date)
              .OrderBy(w => w.Date)
              .GroupBy(w => new { Month = w.Date.Value.Month, Year = w.Date.Value.Year })
              .Select(g => new StatisticValue(
                  string.Format("{0}-{1}", g.Key.Year, g.Key.Month.ToString().PadLeft(2, '0')),
                  Convert.ToInt64(g.Sum(s => s.TotalInvoice))))
              .ToListAsync();
            // Sorted by label for the same reason as in the sales version.
            results.Sort((a, b) => String.Compare(a.Id, b.Id));
            return results;
        }
        #endregion

        #region Employee
        /// <summary>
        /// CAn view employee
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "EmployeesRead")]
        public bool? GetCanViewEmployees()
        {
            // Probe for EmployeesRead, exposed as canViewEmployees.
            return true;
        }

        /// <summary>
        /// Employee
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "EmployeesRead")]
        [UseFirstOrDefault]
        public IQueryable<Employee> Employee([Service] CompanyDbFactory factory, string id)
        {
            // Single-employee lookup; UseFirstOrDefault returns the match or null.
            var context = factory.CreateDbContext();
            return context.Employee.Where(e => e.Id == id).AsNoTracking();
        }
        /// <summary>
        /// Employees
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "EmployeesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Employee> Employees([Service] CompanyDbFactory factory)
        {
            // Filters, sorts and pages over all employees, terminated ones included, 50 per page
            // by default and 200 at most.
            var context = factory.CreateDbContext();
            return context.Employee.AsNoTracking();
        }
        /// <summary>
        /// Employee search
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="searchBy"></param>
        /// <returns></returns>
        [Authorize(Policy = "EmployeesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseSorting]
        public IQueryable<Employee> EmployeeSearch([Service] CompanyDbFactory factory, string searchBy)
        {
            var context = factory.CreateDbContext();
            // A blank search returns everyone ordered by id; otherwise the generated search SQL
            // and its parameters drive FromSqlRaw, as in the customer search.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return context.Employee.OrderBy(e => e.Id);
            }
            else
            {
                SearchHelperResults searchResults = context.GenerateSearchSql<Employee>(searchBy);
                return context.Employee.FromSqlRaw(searchResults.Sql, searchResults.Parameters).AsNoTracking();
            }
        }
        /// <summary>
        /// Employee count
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "EmployeesRead")]
        public async Task<long?> EmployeeCount([Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            // Unlike the other counts, this one counts only employees with no termination date.
            var count = await context.Employee.LongCountAsync(e => e.TerminationDate == null);

            return count;
        }
        #endregion

        #region Name
        /// <summary>
        /// CAn view name
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "NamesRead")]
        public bool? CanViewNames()
        {
            // Probe for NamesRead.
            return true;
        }
        /// <summary>
        /// Name
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "NamesRead")]
        [UseFirstOrDefault]
        public IQueryable<Name> Name([Service] CompanyDbFactory factory, string id)
        {
            // Lookup by id; the result is null when no name has it.
            var context = factory.CreateDbContext();
            return context.Name.Where(n => n.Id == id).AsNoTracking();
        }
        /// <summary>
        /// Names
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "NamesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Name> Names([Service] CompanyDbFactory factory)
        {
            // Paged name list, 50 rows by default and 200 at most, with the request's filters and
            // sorts applied before paging.
            var context = factory.CreateDbContext();
            return context.Name.AsNoTracking();
        }
        /// <summary>
        /// Name search
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="searchBy"></param>
        /// <returns></returns>
        [Authorize(Policy = "NamesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseSorting]
        public IQueryable<Name> NameSearch([Service] CompanyDbFactory factory, string searchBy)
        {
            var context = factory.CreateDbContext();
            // Whitespace-only input counts as no search and returns all names in id order.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return context.Name.OrderBy(n => n.Id);
            }
            else
            {
                SearchHelperResults searchResults = context.GenerateSearchSql<Name>(searchBy);
                return context.Name.FromSqlRaw(searchResults.Sql, searchResults.Parameters).AsNoTracking();
            }
        }
        /// <summary>
        /// Name count
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "NamesRead")]
        public async Task<long?> NameCount([Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            // Counts all name rows.
            var count = await context.Name.LongCountAsync();

            return count;
        }
        #endregion

        #region Vendor
        /// <summary>
        /// CAn view vendor
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "VendorsRead")]
        public bool? GetCanViewVendors()
        {
            // Probe for VendorsRead, exposed as canViewVendors.
            return true;
        }

        /// <summary>
        /// Vendor
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "VendorsRead")]
        [UseFirstOrDefault]
        public IQueryable<Vendor> Vendor([Service] CompanyDbFactory factory, string id)
        {
            // Lookup by id through UseFirstOrDefault.
            var context = factory.CreateDbContext();
            return context.Vendor.Where(v => v.Id == id).AsNoTracking();
        }
        /// <summary>
        /// Vendors
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "VendorsRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Vendor> Vendors([Service] CompanyDbFactory factory)
        {
            // Paged vendor list with the same page sizes as the other lists.
            var context = factory.CreateDbContext();
            return context.Vendor.AsNoTracking();
        }
        /// <summary>
        /// Vendor search
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="searchBy"></param>
        /// <returns></returns>
        [Authorize(Policy = "VendorsRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseSorting]
        public IQueryable<Vendor> VendorSearch([Service] CompanyDbFactory factory, string searchBy)
        {
            var context = factory.CreateDbContext();
            // Unlike the other searches, vendor search defaults to 50 rows per page. Blank input
            // returns all vendors ordered by id.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return context.Vendor.OrderBy(v => v.Id);
            }
            else
            {
                SearchHelperResults searchResults = context.GenerateSearchSql<Vendor>(searchBy);
                return context.Vendor.FromSqlRaw(searchResults.Sql, searchResults.Parameters).AsNoTracking();
            }
        }
        /// <summary>
        /// Vendor count
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "VendorsRead")]
        public async Task<long?> VendorCount([Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            // Counts every vendor row.
            var count = await context.Vendor.LongCountAsync();

            return count;
        }
        #endregion

        #region Zip Codes
        /// <summary>
        /// CAn view zip codes
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "ZipCodesRead")]
        public bool? CanViewZipCodes()
        {
            // Probe for ZipCodesRead.
            return true;
        }
        /// <summary>
        /// Zip codes
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "ZipCodesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<ZipCode> ZipCodes([Service] CompanyDbFactory factory)
        {
            // Returns the zip code set for the middleware to filter, sort and page, 100 rows by
            // default and 200 at most.
            var context = factory.CreateDbContext();
            return context.ZipCode;
        }
        /// <summary>
        /// Zip code search
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="searchBy"></param>
        /// <returns></returns>
        [Authorize(Policy = "ZipCodesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseSorting]
        public IQueryable<ZipCode> ZipCodeSearch([Service] CompanyDbFactory factory, string searchBy)
        {
            var context = factory.CreateDbContext();
            // A blank search returns all zip codes ordered by id; any other input goes through the
            // generated search SQL.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return context.ZipCode.OrderBy(z => z.Id);
            }
            else
            {
                SearchHelperResults searchResults = context.GenerateSearchSql<ZipCode>(searchBy);
                return context.ZipCode.FromSqlRaw(searchResults.Sql, searchResults.Parameters);
            }
        }
        /// <summary>
        /// Zip code count
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "ZipCodesRead")]
        public async Task<long?> ZipCodeCount([Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            // Counts every zip code row.
            var count = await context.ZipCode.LongCountAsync();

            return count;
        }
        #endregion

        #region Cash Projections

        /// <summary>
        /// get the cash projection for customer invoices
        /// </summary>
        /// <returns>all IQueryable cash projections</returns>
        [Authorize(Policy = "InvoicesRead")]
        public IQueryable<CashProjectionCustomerInvoicePeriod> CashProjectionCustomerInvoicesSummary(
            [Service] CompanyDbFactory factory, int daysPerPeriod)
        {
            // Runs the shared raw query, then regroups the rows in memory by period across all
            // customers, so each period's OpenInvoices mixes every customer's invoices. Bounds
            // come from the group's first row because every row of a period carries the same min
            // and max days. Rows with a null Balance only mark empty periods and are dropped.
            // Periods come out ascending because the SQL orders by customer and then period, and
            // every customer has a row for every period.
            return GetCustomerInvoices(factory, daysPerPeriod).AsEnumerable()
                        .GroupBy(d => d.Period)
                        .Select(g => new CashProjectionCustomerInvoicePeriod
                        {
                            MaxDays = g.First().MaxDays,
                            MinDays = g.First().MinDays,
                            Period = g.First().Period,
                            OpenInvoices = g.Where(d => d.Balance.HasValue).OrderBy(d => d.DueDate).Select(i => new CashProjectionCustomerInvoice
                            {
                                InvoiceId = i.InvoiceId,
                                Date = i.Date,
                                DueDate = i.DueDate,
                                TotalInvoice = i.TotalInvoice,
                                Paid = i.Paid,
                                Balance = i.Balance
                            })
                        })
                        .AsQueryable();
        }

        /// <summary>
        /// CAsh projection customer invoice ranges
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "InvoicesRead")]
        public IQueryable<CashProjectionCustomer> CashProjectionCustomerInvoices(
            [Service] CompanyDbFactory factory, int daysPerPeriod)
        {
            // Groups the same rows by customer id, sorted by id, and within each customer by
            // period. Name and both totals are read from the customer's first row because the SQL
            // repeats them on every row of that customer. Rows with a null Balance are skipped
            // when listing open invoices, so every period from zero to the largest remaining
            // period appears for each customer.
            return GetCustomerInvoices(factory, daysPerPeriod).AsEnumerable()
                            .GroupBy(r => r.CustomerId)
                            .OrderBy(g => g.Key)
                            .Select(g => new CashProjectionCustomer
                            {
                                CustomerId = g.First().CustomerId,
                                Name = g.First().Name,
                                TotalPrepayAmount = g.First().TotalPrepayAmount,
                                TotalDue = g.First().TotalDue,
                                Periods = g.GroupBy(i => i.Period)
                            .Select(pg => new CashProjectionCustomerInvoicePeriod
                            {
                                Period = pg.First().Period,
                                MinDays = pg.First().MinDays,
                                MaxDays = pg.First().MaxDays,
                                OpenInvoices = pg.Where(i => i.Balance.HasValue).OrderBy(d => d.DueDate).Select(i => new CashProjectionCustomerInvoice
                                {
                                    InvoiceId = i.InvoiceId,
                                    Date = i.Date,
                                    DueDate = i.DueDate,
                                    TotalInvoice = i.TotalInvoice,
                                    Paid = i.Paid,
                                    Balance = i.Balance
                                })
                            })
                            })
                            .AsQueryable();
        }

        /// <summary>
        /// Both projection fields call this, so the query runs once for each of those fields in a
        /// request. daysPerPeriod must be positive, because the SQL divides by it and zero fails in
        /// the database.
        /// </summary>
        private static IQueryable<CashProjectionCustomerInvoiceQueryRow> GetCustomerInvoices(
            CompanyDbFactory factory, int daysPerPeriod)
        {

            // daysPerPeriod goes in as a parameter. details keeps invoices whose total differs
            // from payments plus discounts applied, and sets remaining_periods to the ceiling of
            // days until due divided by daysPerPeriod, clamping overdue invoices to period 0.
            // Example: with 30 days per period, due in 45 days gives ceil(1.5) = 2, spanning days
            // 31 to 60. periods pairs every customer with periods 0 to the largest one; prepay
            // sums unapplied deposits, 0 when there are none; total_due subtracts prepay from the
            // summed balances.
            return factory.CreateDbContext().CashProjectionCustomerInvoices
            .FromSqlInterpolated($@"
WITH details AS (
	SELECT invoice_id, customer_id, date, due_date, total_invoice, paid, total_invoice - paid AS balance, 
		CASE WHEN remaining_periods > 0 THEN remaining_periods
		ELSE 0 END AS remaining_periods
	FROM (
		SELECT i.id AS invoice_id, customer_id, i.date, due_date, total_invoice, 
			SUM(COALESCE(p.payment_applied,0) + COALESCE(p.discount_applied,0)) AS paid,
			CEIL(DATE_PART('Day', due_date - NOW()) / {daysPerPeriod}) AS remaining_periods
		FROM invoice AS i
		LEFT JOIN deposit_detail AS p ON p.invoice_id = i.id
		GROUP BY i.id, customer_id, i.date, due_date, total_invoice, remaining_periods
	) d
	WHERE total_invoice <> paid
	ORDER BY customer_id, remaining_periods DESC
), periods AS (
	SELECT *, CASE WHEN period > 0 THEN (period - 1) * {daysPerPeriod} + 1 ELSE 0 END AS min_days, period * {daysPerPeriod} AS max_days
	FROM generate_series(0, (SELECT MAX(remaining_periods) FROM details LIMIT 1)::int) AS period
	LEFT JOIN (SELECT DISTINCT(customer_id) AS customer_id FROM details) AS c ON true
), prepay AS (
	SELECT c.customer_id, COALESCE(SUM(d.amount_not_applied), 0.00) AS amount
	FROM (SELECT DISTINCT(customer_id) FROM details) c
	LEFT JOIN deposit AS d ON d.customer_id = c.customer_id
	GROUP BY c.customer_id
)
SELECT p.customer_id, resolve_name(c.name) AS name,
	SUM(balance) OVER (PARTITION BY p.customer_id) AS total_invoice_balance, prepay.amount AS total_prepay_amount,
	SUM(balance) OVER (PARTITION BY p.customer_id) - prepay.amount AS total_due,
	p.period, p.min_days, p.max_days, d.invoice_id, d.date, d.due_date, d.total_invoice, d.paid, d.balance
FROM periods AS p
LEFT JOIN customer AS c ON c.id = p.customer_id
LEFT JOIN details AS d ON d.customer_id = p.customer_id AND d.remaining_periods = p.period
LEFT JOIN prepay ON prepay.customer_id = p.customer_id
ORDER BY p.customer_id, period
                ");
        }

        #endregion

        #region FormTemplates
        /// <summary>
        /// Form templates
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="validTables"></param>
        /// <returns></returns>
        public async Task<IEnumerable<FormTemplate>> FormTemplates(
            [Service] CompanyDbFactory factory, List<ValidTables> validTables)
        {
            // Loads every template ordered by lower-cased name, then filters in memory.
            var context = factory.CreateDbContext();
            var allTemplates = await context.FormTemplates
                  .AsNoTracking().OrderBy(f => f.Name.ToLower()).ToListAsync();
            IEnumerable<FormTemplate> returnValue;
            if (validTables != null)
            {
                // A null list returns every template. Otherwise a template is kept when its
                // ValidTables shares at least one value with the request, so an empty list returns
                // none.
                returnValue = allTemplates.Where(f => f.ValidTables.Intersect(validTables).Any());
            }
            else
            {
                returnValue = allTemplates;
            }
            return returnValue;
        }

        /// <summary>
        /// Form template
        /// </summary>
        /// <param name="id"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        public async Task<FormTemplate> FormTemplate(
            string id, [Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            // FindAsync looks the template up by its primary key.
            var formTemplate = await context.FormTemplates.FindAsync(id);
            if (formTemplate == null)
            {
                // A missing id becomes an exception, which reaches the client as a GraphQL error
                // rather than a null result.
                throw new ArgumentException($"Template ID '{id}' not found");
            }
            return formTemplate;
        }

        /// <summary>
        /// Form template validate NAme
        /// </summary>
        /// <param name="name"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> FormTemplateValidateName(
            string name, [Service] CompanyDbFactory factory)
        {
            var context = factory.CreateDbContext();
            var template = await context.FormTemplates
                  .FirstOrDefaultAsync(t => t.Name == name);
            // Result carries true when no template already has exactly this name, meaning the name
            // is free; the comparison itself runs in the database.
            return new Result(template == null);
        }

        #endregion

        #region Item
        /// <summary>
        /// CAn tviwe items
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "ItemsRead")]
        public bool? CanViewItems()
        {
            // Probe for ItemsRead.
            return true;
        }
        /// <summary>
        /// Items
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "ItemsRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Item> Items([Service] CompanyDbFactory factory)
        {
            // Item list for paging, 50 rows by default and 200 at most, with the request's filters
            // and sorts.
            var context = factory.CreateDbContext();
            return context.Item;
        }
        /// <summary>
        /// Item
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "ItemsRead")]
        [UseFirstOrDefault]
        public IQueryable<Item> Item([Service] CompanyDbFactory factory, string id)
        {
            var context = factory.CreateDbContext();
            // Item by id through UseFirstOrDefault.
            return context.Item.Where(c => c.Id == id);
        }
        #endregion

        #region Legacy Servers
        /// <summary>
        /// Legacy servers
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<LegacyServer> LegacyServers([Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Legacy servers live in the application database, not a company database, so this
            // resolver uses the ApplicationDbContext factory. Filtering and sorting apply, but
            // there is no paging.
            return factory.CreateDbContext().LegacyServers;
        }

        /// <summary>
        /// Legacy server
        /// </summary>
        /// <param name="id"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public Task<LegacyServer> LegacyServer(string id, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Returns the server with this id, or null when there is none.
            return factory.CreateDbContext().LegacyServers
              .Where(l => l.Id == id)
              .FirstOrDefaultAsync();
        }

        /// <summary>
        /// New directory info
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public LegacyServerDirectoryInfo LegacyServerNewDirectoryInfo(string directory, string serverId)
        {
            // Builds the directory info from the given directory and server id without touching
            // the database.
            return new LegacyServerDirectoryInfo(directory, serverId);
        }

        /// <summary>
        /// NUmber validate
        /// </summary>
        /// <param name="id"></param>
        /// <param name="number"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<LegacyServerValidateNumberResults> LegacyServerNumberValidate(string id, int? number, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // A null number means there is nothing to check, and the field resolves to null.
            if (number == null)
            {
                return null;
            }
            var legacyServers = await factory.CreateDbContext().LegacyServers
              .ToListAsync();
            // With no servers any number is valid and the suggested next number is 0.
            if (!legacyServers.Any())
            {
                return new LegacyServerValidateNumberResults
                {
                    IsValid = true,
                    NextNumber = 0
                };
            }

            // The suggestion is one above the highest existing number: numbers 1, 2 and 5 give 6.
            var nextNumber = legacyServers.Max(l => l.Number) + 1;

            // A number is a duplicate when another server already uses it. Passing the id of the
            // server being edited excludes its own row, and a null id checks against all servers.
            // Example: with numbers 1, 2 and 5, number 2 sent with the id of the server holding 2
            // is valid.
            var dupe = legacyServers
              .SingleOrDefault(l => l.Number == number && (id == null || l.Id != id));
            return new LegacyServerValidateNumberResults()
            {
                IsValid = dupe == null,
                NextNumber = nextNumber
            };
        }

        /// <summary>
        /// Url validate
        /// </summary>
        /// <param name="id"></param>
        /// <param name="url"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<LegacyServerValidateUrlResults> LegacyServerUrlValidate(string id, string url, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // A null url yields a null result instead of a validation object.
            if (url == null)
            {
                return null;
            }

            // Validity starts as whether the text parses as an absolute URI. inputUrl stays null
            // when it does not, which turns off the port clash check below.
            bool urlIsValid = Uri.TryCreate(url, UriKind.Absolute, out Uri inputUrl);
            var legacyServers = await factory.CreateDbContext().LegacyServers
              .ToListAsync();

            // The suggested port starts from a floor of 3997 and is raised to the highest port
            // among stored URLs; one is added when the result is built.
            int nextPort = 3997;
            var unique = true;
            if (legacyServers != null)
            {
                foreach (var l in legacyServers)
                {
                    // Stored URLs that do not parse are skipped for the port checks but still take
                    // part in the exact text match below. A URL with no explicit port reports its
                    // scheme's default, 80 for http and 443 for https.
                    if (Uri.TryCreate(l.Url, UriKind.Absolute, out Uri vUrl))
                    {
                        if (vUrl.Port > nextPort)
                        {
                            nextPort = vUrl.Port;
                        }
                        // Another server listening on the same port makes the input not unique;
                        // the server with the given id is ignored so an edit does not clash with
                        // itself.
                        if (inputUrl != null && vUrl.Port == inputUrl.Port && l.Id != id)
                        {
                            unique = false;
                        }
                    }
                    // An identical stored URL on another server also makes it not unique, even
                    // when that URL did not parse.
                    if (l.Url == url && l.Id != id)
                    {
                        unique = false;
                    }
                }
            }

            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                urlIsValid = false;
            }

            // Example: stored URLs on ports 4000 and 3990 give NextPort 4001; with no port above
            // 3997, NextPort is 3998.
            return new LegacyServerValidateUrlResults()
            {
                IsValid = urlIsValid,
                IsUnique = unique,
                NextPort = nextPort + 1
            };
        }
        /// <summary>
        /// CLient port validate
        /// </summary>
        /// <param name="id"></param>
        /// <param name="port"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<LegacyServerValidatePortResults> LegacyServerClientPortValidate(string id, int? port, [Service] IDbContextFactory<ApplicationDbContext> factory)
        {
            // Checks each server's separate Port field, not the port inside its URL.
            var legacyServers = await factory.CreateDbContext().LegacyServers
              .ToListAsync();

            // With no servers the base is 3998, so NextPort is 3999; otherwise NextPort is one
            // above the highest stored port, so ports 4000 and 4003 give 4004.
            int nextPort = legacyServers.Count == 0 ? 3998 : legacyServers.Max(s => s.Port);

            // IsUnique is false only when a server other than the one with the given id already
            // uses the port.
            return new LegacyServerValidatePortResults()
            {
                IsUnique = legacyServers.FirstOrDefault(s => s.Port == port && s.Id != id) == null,
                NextPort = nextPort + 1
            };
        }

        /// <summary>
        /// Logs
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<LegacyServerLogsResult> LegacyServerLogs(string serverId, [Service] ServerManagerService manager)
        {
            // Looks up the running service for the server id; null means there is no such service,
            // and the field resolves to null.
            var service = manager.GetRequiredService(serverId);
            if (service == null)
            {
                return null;
            }
            // The stored record only supplies the display name; the log lines come from the
            // service's captured output.
            var legacyServer = await manager.GetByIdAsync(serverId);
            return new LegacyServerLogsResult(legacyServer.Name)
            {
                Logs = service.GetOutput()
            };
        }
        #endregion

        #region License key
        /// <summary>
        /// Valid license keys
        /// </summary>
        /// <param name="licenseKeyService"></param>
        /// <returns></returns>
        public async Task<List<LicenseKey>> LicenseKeysAsync([Service] LicenseKeyService licenseKeyService)
        {
            // Returns whatever the license key service reports as valid.
            var licenseKeys = await licenseKeyService.GetValidLicenseKeysAsync();
            return licenseKeys;
        }
        #endregion

        #region Map
        /// <summary>
        /// Map API key
        /// </summary>
        /// <param name="mapService"></param>
        /// <returns></returns>
        [Authorize(Policy = "AdminOrAssociate")]
        public string MapApiKey([Service] IMapService mapService)
        {
            // Passes the key from the map service to callers allowed by AdminOrAssociate.
            return mapService.GetApiKey();
        }
        #endregion

        #region Payment
        /// <summary>
        /// CAn view payment
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "PaymentsRead")]
        public bool? CanViewPayments()
        {
            // Probe for PaymentsRead.
            return true;
        }
        #endregion

        #region PrintChannel
        /// <summary>
        /// Print channels
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        public IQueryable<PrintChannel> PrintChannels([Service] CompanyDbFactory factory)
        {
            // Returns all print channels as an untracked query; no paging, filtering or sorting
            // middleware is attached.
            var context = factory.CreateDbContext();
            return context.PrintChannels.AsNoTracking();
        }
        #endregion

        #region PurchaseOrder
        /// <summary>
        /// CAn view purchase order
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "PurchaseOrdersRead")]
        public bool? CanViewPurchaseOrders()
        {
            // Probe for PurchaseOrdersRead.
            return true;
        }

        #endregion

        #region Rentals
        /// <summary>
        /// CAn view rentals
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RentalsRead")]
        public bool? CanViewRentals()
        {
            // Probe for RentalsRead.
            return true;
        }
        /// <summary>
        /// Rentals
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "RentalsRead")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Rental> Rentals([Service] CompanyDbFactory factory)
        {
            // Eager loads the rental graph: billing and shipping customers with zip codes,
            // details, logs and surcharges with their items, and shipments with their load.
            // Filtering and sorting apply on top, but there is no paging, so every matching rental
            // is loaded along with its related rows.
            var context = factory.CreateDbContext();
            return context.Rentals
              .Include(r => r.Customer)
              .ThenInclude(c => c.ZipCode)
              .Include(r => r.ShippingCustomer)
              .ThenInclude(c => c.ZipCode)
              .Include(r => r.Details)
              .ThenInclude(d => d.Item)
              .Include(r => r.Logs)
              .ThenInclude(l => l.Item)
              .Include(r => r.Surcharges)
              .ThenInclude(c => c.Item)
              .Include(r => r.Shipments)
              .ThenInclude(c => c.Shipment)
              .ThenInclude(s => s.Load);

        }
        #endregion

        #region REports
        /// <summary>
        /// CAn view reports
        /// </summary>
        /// <param name="httpContextAccessor"></param>
        /// <param name="reportAuthorizationService"></param>
        /// <returns></returns>
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100, IncludeTotalCount = true)]
        [UseProjection()]
        [UseFiltering()]
        [UseSorting()]
        public async Task<IQueryable<Report>> Reports([Service] IHttpContextAccessor httpContextAccessor, [Service] LegacyReportAuthorizationService reportAuthorizationService)
        {
            // Access is decided by the report authorization service for the current user rather
            // than by an attribute. Its query is then projected, filtered, sorted and paged, with
            // a total count available to clients.
            return await reportAuthorizationService.AuthorizedReportsAsync(httpContextAccessor.GetUser());
        }

        /// <summary>
        /// REport
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="isCustom"></param>
        /// <returns></returns>
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Report> Report([Service] CompanyDbFactory factory, string id, bool isCustom)
        {
            // Requires both the id and the custom flag to match, so an id whose IsCustom differs
            // from isCustom yields null. Category links are loaded with the report.
            return await factory.CreateDbContext().Reports
              .AsNoTracking()
              .Include(r => r.CategoryLinks)
              .Where(r => r.IsCustom == isCustom)
              .Where(c => c.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// REport categoryies
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "CompanyAdmin")]
        [UseProjection()]
        [UseFiltering()]
        [UseSorting()]
        public IQueryable<Category> ReportCategories([Service] CompanyDbFactory factory)
        {
            // All report categories as an untracked query for projection, filtering and sorting.
            return factory.CreateDbContext().ReportCategories.AsNoTracking();
        }
        /// <summary>
        /// REport stylesheet
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "CompanyAdmin")]
        [UseProjection()]
        [UseFiltering()]
        [UseSorting()]
        public IQueryable<Stylesheet> ReportStylesheets([Service] CompanyDbFactory factory)
        {
            // All report stylesheets, untracked, with the same middleware.
            return factory.CreateDbContext().ReportStylesheets.AsNoTracking();
        }

        /// <summary>
        /// orderedReportcategories
        /// </summary>
        /// <param name="httpContextAccessor"></param>
        /// <param name="reportAuthorizationService"></param>
        /// <returns></returns>
        [UseProjection()]
        [UseFiltering()]
        [UseSorting()]
        public async Task<IQueryable<Category>> OrderedReportCategories([Service] IHttpContextAccessor httpContextAccessor, [Service] LegacyReportAuthorizationService reportAuthorizationService)
        {
            // The categories the current user may see, as decided by the authorization service.
            IQueryable<Category> authorizedCategories = await reportAuthorizationService.AuthorizedReportCategoriesAsync(httpContextAccessor.GetUser());

            // Each sort key is a boolean, and false sorts first, so custom categories lead. Within
            // each block, ids "3", "2", "1" and "4" come first in that order, and the rest follow
            // by name.
            var orderedCategories = authorizedCategories
            .OrderBy(c => !c.IsCustom)
            .ThenBy(c => c.Id != "3")
            .ThenBy(c => c.Id != "2")
            .ThenBy(c => c.Id != "1")
            .ThenBy(c => c.Id != "4")
            .ThenBy(c => c.Name);

            return orderedCategories;
        }

        /// <summary>
        /// Company stylesheet preference
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="accessor"></param>
        /// <returns></returns>
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<CompanyStylesheetPreference> CompanyStylesheetPreference([Service] CompanyDbFactory factory, [Service] IHttpContextAccessor accessor)
        {
            // The company id comes from the current request, while the stylesheet id is read from
            // the setup row whose Id is "#".
            var companyStylesheetPreference = new CompanyStylesheetPreference()
            {
                CompanyId = accessor.HttpContext.Request.GetCompanyId()
            };
            var context = factory.CreateDbContext();
            var systemSetup = await context.SystemSetup
              .FirstOrDefaultAsync(s => s.Id == "#");
            companyStylesheetPreference.StylesheetId = systemSetup.ReportStylesheetId;
            return companyStylesheetPreference;
        }

        /// <summary>
        /// Bank statement report urls
        /// </summary>
        /// <param name="service"></param>
        /// <param name="glAccountId"></param>
        /// <param name="bankStatementId"></param>
        /// <returns></returns>
        [Authorize(Policy = "BankStatementReconciliationRead")]
        public async Task<BankStatementReportURLs> BankStatementsReportUrls([Service] ReportsService service, long glAccountId, long bankStatementId)
        {
            // Looks up the report by the fixed identifier "4-50" and builds two URLs with the same
            // query string, one for pdf output and one for screen output.
            var report = await service.GetByCramIdAsync("4-50");
            return new BankStatementReportURLs()
            {
                pdf = ReportQueryHelpers.FormatReportURL(report, $"glAccountId={glAccountId}&bankStatementId={bankStatementId}", "pdf"),
                screen = ReportQueryHelpers.FormatReportURL(report, $"glAccountId={glAccountId}&bankStatementId={bankStatementId}", "screen"),
            };
        }

        /// <summary>
        /// Plain result holder; HotChocolate exposes the lower-case property names as the pdf and
        /// screen fields.
        /// </summary>
        public class BankStatementReportURLs
        {
            /// <summary>
            /// Both URLs start as empty strings, so a field is null only if a caller assigns null.
            /// </summary>
            public string pdf { get; set; } = string.Empty;
            public string screen { get; set; } = string.Empty;
        }
        #endregion

        #region Setup
        /// <summary>
        /// Company info
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [UseFiltering]
        [UseSorting]
        public async Task<CompanyInfo> CompanyInfo([Service] CompanyDbFactory factory)
        {
            // Reads the setup row whose Id is "#" and copies its contact and location fields into
            // CompanyInfo, taking Field202 as latitude and Field203 as longitude. The result is
            // null when that row is missing.
            var context = factory.CreateDbContext();
            return await context.SystemSetup
              .Where(s => s.Id == "#")
              .Select(s => new CompanyInfo()
              {
                  Address = s.StreetAddress,
                  Email = s.Email,
                  Fax = s.Fax,
                  Lattitude = s.Field202,
                  Longitude = s.Field203,
                  Name = s.Name,
                  PhoneNumber = s.Phone,
                  Website = s.Website,
                  ZipCode = s.ZipCode,
                  ZipCodeId = s.ZipCodeId,
              })
              .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Get system setup
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemSetupRead")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<SystemSetup> GetSystemSetup([Service] CompanyDbFactory factory)
        {
            // Returns the setup table for filtering and sorting behind SystemSetupRead; the field
            // is exposed as systemSetup.
            var context = factory.CreateDbContext();
            return context.SystemSetup;
        }
        #endregion

        #region System
        /// <summary>
        /// Application connection info
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public PostgresConnectionInfo ApplicationConnectionInfo([Service] IConfiguration config)
        {
            // Wraps the DefaultConnection connection string from configuration in a
            // PostgresConnectionInfo for system admins.
            return new PostgresConnectionInfo(config.GetConnectionString("DefaultConnection"));
        }

        #endregion

        #region User

        /// <summary>
        /// User permissions
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="authorizations"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<List<CompanyAuthorizationPolicy>> UserPolicies(string userId, [Service] UserAuthorizationService authorizations)
        {
            // Delegates to the user authorization service for the policies tied to the user id.
            var result = await authorizations.UserPoliciesAsync(userId);
            return result;
        }

        /// <summary>
        /// Group permissions
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="authorizations"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<List<CompanyAuthorizationPolicy>> GroupPolicies(string groupId, [Service] GroupAuthorizationService authorizations, [Service] IHttpContextAccessor accessor)
        {
            // Group policies are scoped to the company id read from the current request.
            var result = await authorizations.GroupPoliciesAsync(groupId, accessor.HttpContext.Request.GetCompanyId());
            return result;
        }

        /// <summary>
        /// Policies
        /// </summary>
        /// <param name="policiesService"></param>
        /// <returns></returns>
        [Authorize(Policy = "SystemAdmin")]
        public async Task<List<ParentalPolicies>> Policies([Service] PoliciesService policiesService)
        {
            // Returns the list produced by the policies service.
            var result = await policiesService.PoliciesAsync();
            return result;
        }
        #endregion
    }
}
