/*
 * Runs a full-text search over rentals, work orders and invoices for dispatching, optionally
 * limited to a date window. The search text becomes a PostgreSQL tsquery that requires every word.
 * Three raw SQL queries, one per record kind and each switched on by its own flag, match that
 * tsquery against item, customer and ship-to name vectors. Each query returns ids with map
 * coordinates, using the ship-to name's GPS values when nonzero and two customer address text
 * columns otherwise. Rows are deduplicated by id and wrapped into SearchResult stubs whose
 * Customer carries those coordinates, appended as rentals, then work orders, then invoices.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.DataModels.Invoices;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.Entities;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    public partial class DispatcherQueries
    {
        /// <summary>
        /// Requires the dispatcher view policy. Each enabled kind adds at most ten results, so a
        /// call returns at most thirty. When allTime is true, startDate and endDate have no effect
        /// on any query.
        /// </summary>
        [Authorize(Policy = "Sales.Dispatcher.View")]
        public async Task<List<SearchResult>> DispatchingSearch([Service] IDbContextFactory<CompanyDbContext> factory, string search, DateTime startDate, DateTime endDate, bool allTime = false, bool includeWorkOrders = true, bool includeInvoices = true, bool includeRentals = true)
        {
            // One context per call, shared by all three queries below.
            CompanyDbContext context = factory.CreateDbContext();
            // Builds the tsquery text. Trim removes outer whitespace, the two passes shrink inner
            // runs of up to four spaces to one, and each remaining space becomes an AND operator.
            // For example, "  red   pump " trims to "red   pump", the first pass gives "red
            // pump", the second gives "red pump", and the result is "red & pump". A null search
            // throws here.
            string query = search.Trim().Replace("  ", " ").Replace("  ", " ").Replace(" ", " & ");

            // Whitespace-only input is empty after trimming, so the method returns without
            // touching the database.
            if (string.IsNullOrEmpty(query))
            {
                return new List<SearchResult>();
            }

            // Collects results from every enabled kind in the order the blocks run.
            List<SearchResult> searchResults = new();

            // Rentals are searched only when includeRentals is set.
            if (includeRentals)
            {
                // In this interpolated string, {{0}} becomes the literal {0}, which FromSqlRaw
                // binds to the tsquery text as a parameter. The date conditions are spliced in as
                // text: with allTime each one becomes "true", otherwise each is a subquery on
                // rental_dates compared at day precision against the bound date, written as
                // yyyy-MM-dd in invariant culture. The outer joins to detail rows can yield one
                // row per matching item, and LIMIT 10 applies before the C# GroupBy, so a rental
                // matched by several items takes several of the ten rows and fewer than ten
                // distinct rentals can come back. Coordinates come back as text, from the GPS cast
                // or the address columns.
                searchResults.AddRange((await context.RentalSearchResults.FromSqlRaw($@"
    SELECT rentals.id, rentals.number,
    CASE WHEN name.gps_latitude <> 0 THEN name.gps_latitude::text ELSE customer.secondary_address END AS lattitude, CASE WHEN name.gps_longitude <> 0 THEN name.gps_longitude::text ELSE customer.ship_address2 END AS longitude
    FROM rentals
    LEFT JOIN rental_details ON rental_details.rental_id = rentals.id
    LEFT JOIN item ON rental_details.item_id = item.id
    LEFT JOIN customer ON customer.id = rentals.customer_id
    LEFT JOIN name ON name.id = rentals.shipping_customer_id
    WHERE (item.item_vectors @@ to_tsquery({{0}}) 
    OR customer.customer_vectors @@ to_tsquery({{0}})
    OR name.name_vectors @@ to_tsquery({{0}})) AND
    ((
        {(allTime ? "true" : $"(SELECT start_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY start_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY end_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ) OR                    
    (
        {(allTime ? "true" : $"(SELECT start_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY start_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY start_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ) OR
    (
        {(allTime ? "true" : $"(SELECT start_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY end_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM rental_dates WHERE rental_dates.rental_id = rentals.id ORDER BY end_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ))  
    ORDER BY rentals.id
    LIMIT 10
                    ", query).ToListAsync()).Select(r => new SearchResult()
                    {
                        Rental = new Rental()
                        {
                            Id = r.Id,
                            Customer = new Customer
                            {
                                SecondaryAddress = r.Lattitude,
                                ShipAddress2 = r.Longitude
                            }
                        }
                    }).GroupBy(car => car.Rental.Id).Select(g => g.First()));
            }

            // Work orders use the same query shape, with work_order_dates for the window and
            // ship_to_name_id for the ship-to name join.
            if (includeWorkOrders)
            {
                // As with rentals, the mapping stores latitude in Customer.SecondaryAddress and
                // longitude in Customer.ShipAddress2. That matches the columns the SQL falls back
                // to, so callers read coordinates from one place whichever source supplied them.
                // GroupBy keeps the first row for each id.
                searchResults.AddRange((await context.WorkOrderSearchResults.FromSqlRaw($@"
    SELECT work_order.id,
    CASE WHEN name.gps_latitude <> 0 THEN name.gps_latitude::text ELSE customer.secondary_address END AS lattitude, CASE WHEN name.gps_longitude <> 0 THEN name.gps_longitude::text ELSE customer.ship_address2 END AS longitude
    FROM work_order
    LEFT JOIN work_order_detail ON work_order_detail.id = work_order.id
    LEFT JOIN item ON work_order_detail.item_id = item.id
    LEFT JOIN customer ON customer.id = work_order.customer_id
    LEFT JOIN name ON name.id = work_order.ship_to_name_id
    WHERE (item.item_vectors @@ to_tsquery({{0}}) 
    OR customer.customer_vectors @@ to_tsquery({{0}})
    OR name.name_vectors @@ to_tsquery({{0}})) AND
    ((
        {(allTime ? "true" : $"(SELECT start_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY start_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY end_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ) OR                    
    (
        {(allTime ? "true" : $"(SELECT start_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY start_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY start_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ) OR
    (
        {(allTime ? "true" : $"(SELECT start_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY end_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM work_order_dates WHERE work_order_dates.work_order_id = work_order.id ORDER BY end_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ))                    
    ORDER BY work_order.id
    LIMIT 10
                    ", query).ToListAsync()).Select(r => new SearchResult()
                    {
                        WorkOrder = new WorkOrder()
                        {
                            Id = r.Id,
                            Customer = new Customer
                            {
                                ShipAddress2 = r.Longitude,
                                SecondaryAddress = r.Lattitude,
                            }
                        }
                    }).GroupBy(car => car.WorkOrder.Id).Select(g => g.First()));
            }

            // Invoices are searched only when includeInvoices is set.
            if (includeInvoices)
            {
                // Same query shape, with invoice_dates for the window and ship_to_name_id for the
                // ship-to name. Each invoice id appears once after the GroupBy, but LIMIT 10 still
                // counts rows from before deduplication.
                searchResults.AddRange((await context.InvoiceSearchResults.FromSqlRaw($@"
    SELECT invoice.id,
    CASE WHEN name.gps_latitude <> 0 THEN name.gps_latitude::text ELSE customer.secondary_address END AS lattitude, CASE WHEN name.gps_longitude <> 0 THEN name.gps_longitude::text ELSE customer.ship_address2 END AS longitude
    FROM invoice
    LEFT JOIN invoice_detail ON invoice_detail.id = invoice.id
    LEFT JOIN item ON invoice_detail.item_id = item.id
    LEFT JOIN customer ON customer.id = invoice.customer_id
    LEFT JOIN name ON name.id = invoice.ship_to_name_id
    WHERE (item.item_vectors @@ to_tsquery({{0}}) 
    OR customer.customer_vectors @@ to_tsquery({{0}})
    OR name.name_vectors @@ to_tsquery({{0}})) AND
    ((
        {(allTime ? "true" : $"(SELECT start_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY start_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY end_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ) OR                    
    (
        {(allTime ? "true" : $"(SELECT start_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY start_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY start_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ) OR
    (
        {(allTime ? "true" : $"(SELECT start_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY end_date ASC LIMIT 1)::date >= '{startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
        AND {(allTime ? "true" : $"(SELECT end_date FROM invoice_dates WHERE invoice_dates.invoice_id = invoice.id ORDER BY end_date DESC LIMIT 1)::date <= '{endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'")}
    ))
    ORDER BY invoice.id
    LIMIT 10
                    ", query).ToListAsync()).Select(r => new SearchResult()
                    {
                        Invoice = new Invoice()
                        {
                            Id = r.Id,
                            Customer = new Customer
                            {
                                ShipAddress2 = r.Longitude,
                                SecondaryAddress = r.Lattitude,
                            }
                        }
                    }).GroupBy(car => car.Invoice.Id).Select(g => g.First()));
            }

            // Returns an empty list when every include flag is false or nothing matched. Otherwise
            // results are grouped by kind rather than sorted across kinds.
            return searchResults;
        }
    }
}
