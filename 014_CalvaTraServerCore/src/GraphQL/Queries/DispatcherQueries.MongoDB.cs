/*
 * Serves dispatcher map and calendar data: the signed-in user's pin settings, per-day stop counts,
 * map points of interest, route stops and a free-text search. The first three resolvers find the
 * user by the request identity's name and load that user's pin configurations by id. The resolvers
 * that query company data make a context from the factory, and it is disposed when the resolver
 * returns. Rows from work orders, invoices, rentals and payments are projected into one shape,
 * concatenated, filtered by the caller's flags and grouped by day, address, coordinate or customer
 * and product. The last four resolvers log any exception and rethrow it.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Data.MongoDB.Services.Transactions;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models.Statistics;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.Entities;
using HotChocolate;
using HotChocolate.Execution;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    [ExtendObjectType(typeof(Queries))]
    [ExtendObjectType(typeof(Queries))]
    [ExtendObjectType(typeof(Queries))]
    public partial class DispatcherQueries
    {
        /// <summary>
        /// Pin configurations are matched on the user's id, so every stored configuration sharing
        /// that id is returned as it is stored.
        /// </summary>
        [GraphQLNonNullType]
        [GraphQLDescription("Retrieves a list of PinElementConfigurations that are used to configure a google.maps.Marker.")]
        public async Task<List<DispatcherPinConfiguration>> GetDispatcherPinConfigurations([Service] IHttpContextAccessor httpContextAccessor, [Service] IMongoRepository mongoRepository)
        {
            // The stored email is compared with the authenticated identity's name, so
            // configurations are found only when that name is the user's email.
            var user = await mongoRepository.FirstOrDefaultAsync<User>(u => u.Email == httpContextAccessor.HttpContext.User.Identity.Name);
            return await mongoRepository.Where<DispatcherPinConfiguration>(x => x.Id == user.Id).ToListAsync();
        }

        /// <summary>
        /// Counts stops per calendar day for the current day or week and gives each day a color
        /// string. The resolver field name picks the range, and installations, services and sales
        /// decide both which tables are read and which row types pass the filter.
        /// </summary>
        [GraphQLNonNullType]
        public async Task<List<DailyLoad>> GetDailyLoads([Service] IHttpContextAccessor httpContextAccessor, [Service] IMongoRepository mongoRepository, [Service] IDbContextFactory<CompanyDbContext> factory, [Service] IResolverContext resolverContext, bool installations, bool services, bool sales)
        {
            try
            {
                // Only the field names "daily" and "weekly" produce data; any other name falls to
                // the default case and gets an empty list.
                string type = resolverContext.Field.Name;
                // With installations and sales set, mode is "InstallationsSales". Types are later
                // tested with mode.Contains, a substring test, so a type passes when its name
                // appears anywhere in this string; a type "Sale" passes whenever sales is set,
                // because "Sales" contains it.
                var mode = $"{(installations ? "Installations" : "")}{(services ? "Services" : "")}{(sales ? "Sales" : "")}";
                // Daily starts at today's midnight; weekly starts at the date StartOfWeekDate
                // gives for today.
                var defaultDate = (type == "daily") ? DateTime.Now.Date : DateTime.Now.Date.StartOfWeekDate();
                // Daily ends one day later and weekly seven days later. The queries below use <=
                // on both ends, so a row dated exactly at endDate, such as midnight of the next
                // day in the daily case, is counted as well.
                var endDate = (type == "daily") ? defaultDate.AddDays(1) : defaultDate.AddDays(7);

                var user = await mongoRepository.FirstOrDefaultAsync<User>(u => u.Email == httpContextAccessor.HttpContext.User.Identity.Name);
                // ToLookup groups configurations by Type; where a type has several, the code below
                // only ever reads the first one.
                var configs = (await mongoRepository.Where<DispatcherPinConfiguration>(x => x.Id == user.Id).ToListAsync()).ToLookup(x => x.Type);

                // Without a matched user that has a company code, nothing is queried and the empty
                // list at the end is returned.
                if (user != null && !string.IsNullOrWhiteSpace(user.CompanyCode))
                {
                    // The color lookups inside the final grouping query this context again, so
                    // each branch materialises its result with ToList before the using scope
                    // disposes it.
                    using var context = factory.CreateDbContext();
                    switch (type)
                    {
                        case "daily":
                            // Stays empty when neither installations nor services is set, so no
                            // work-order rows reach the count.
                            var workOrderDatesForDaily = new List<WorkOrderDate>();
                            // Recurring rows are tested on RecurringDate and the others on Date,
                            // both inside the inclusive range and only for the user's branch
                            // codes.
                            if (installations || services)
                                workOrderDatesForDaily = await context.WorkOrderDatesReadOnly.Where(d => user.BranchCodes.Contains(d.BranchCode) && ((d.Recurring && (d.RecurringDate >= defaultDate && d.RecurringDate <= endDate)) || (!d.Recurring && (d.Date >= defaultDate && d.Date <= endDate)))).ToListAsync();

                            // Invoice dates are read whatever the flags are, and the type test
                            // below decides which survive. A non-recurring invoice qualifies when
                            // either its Date or its TransactionDate falls in the range.
                            var invoiceDatesForDaily = await context.InvoiceDatesReadOnly
                                .Where(d => user.BranchCodes.Contains(d.BranchCode) && ((d.Recurring && (d.RecurringDate >= defaultDate && d.RecurringDate <= endDate)) || (!d.Recurring && ((defaultDate <= d.Date && d.Date <= endDate) || (defaultDate <= d.TransactionDate && d.TransactionDate <= endDate))))).ToListAsync();

                            // A row stays when its type has a configuration, occurs in mode, and
                            // no HiddenArgs entry of that type's first configuration lists its
                            // branch, work group or work type; empty lists hide nothing. Each row
                            // counts 1 on the day of its Date; for invoices, a Date equal to the
                            // start day is replaced by TransactionDate when one is set. Days are
                            // then grouped, e.g. two rows on the 14th and one on the 15th give
                            // counts 2 and 1. Each group's HexColor joins with "-" one entry per
                            // configured type in mode: the Sale type's color when the user's
                            // branch has any invoice, rental or work order, otherwise "00FF00".
                            return workOrderDatesForDaily.Where(w => configs.Contains(w.Type) && mode.Contains(w.Type) && (!configs[w.Type].First().HiddenArgs.Any(h => h.Branches.Count > 0 && h.Branches.Contains(w.BranchCode)) && !configs[w.Type].First().HiddenArgs.Any(h => h.WorkGroups.Count > 0 && h.WorkGroups.Contains(w.WorkGroup)) && !configs[w.Type].First().HiddenArgs.Any(h => h.WorkTypes.Count > 0 && h.WorkTypes.Contains(w.WorkType))))
                                .Select(g => new DailyLoad() { Date = ((DateTime)g.Date).Date, Count = 1, HexColor = (configs.Contains(g.Type) ? configs[g.Type].First().Color.Color : null) })
                                .Concat(invoiceDatesForDaily.Where(i => configs.Contains(i.Type) && mode.Contains(i.Type) && (!configs[i.Type].First().HiddenArgs.Any(h => h.Branches.Count > 0 && h.Branches.Contains(i.BranchCode)) && !configs[i.Type].First().HiddenArgs.Any(h => h.WorkGroups.Count > 0 && h.WorkGroups.Contains(i.WorkGroup)) && !configs[i.Type].First().HiddenArgs.Any(h => h.WorkTypes.Count > 0 && h.WorkTypes.Contains(i.WorkType))))
                                .Select(g => new DailyLoad() { Date = ((DateTime)g.Date != defaultDate.Date ? (DateTime)g.Date : (DateTime)(g.TransactionDate ?? g.Date)).Date, Count = 1, HexColor = (configs.Contains(g.Type) ? configs[g.Type].First().Color.Color : null) }))
                                .GroupBy(d => d.Date).Select(g => new DailyLoad() { Date = g.Key, Count = g.Count(), HexColor = string.Join("-", configs.Where(c => mode.Contains(c.Key)).Select(c => c.Key == InvoiceType.Sale.ToString() && (context.InvoicesReadOnly.Any(i => i.BranchCode == user.BranchCode) || context.RentalsReadOnly.Any(r => r.BranchCode == user.BranchCode) || context.WorkOrdersReadOnly.Any(w => w.BranchCode == user.BranchCode))
                                    ? configs[c.Key].First().Color.Color
                                    : "00FF00")) }).ToList();
                        // The weekly branch widens the work-order and rental match: a
                        // non-recurring row that began before the week but whose EndDate is on or
                        // after the week start is included too.
                        case "weekly":
                            // Rentals appear only in the weekly branch and only when sales is set.
                            var rentalDatesForWeekly = new List<RentalDate>();
                            var workOrderDatesForWeekly = new List<WorkOrderDate>();
                            // Same recurring and branch rules as the daily branch, plus the
                            // spanning-row case.
                            if (installations || services)
                                workOrderDatesForWeekly = workOrderDatesForWeekly = await context.WorkOrderDatesReadOnly.Where(d1 => user.BranchCodes.Contains(d1.BranchCode) && ((d1.Recurring && (d1.RecurringDate >= defaultDate && d1.RecurringDate <= endDate)) || (!d1.Recurring && ((d1.Date >= defaultDate && d1.Date <= endDate) || (d1.Date < defaultDate && d1.EndDate >= defaultDate))))).ToListAsync();

                            // Rental dates use the same widened range as the work orders.
                            if (sales)
                                rentalDatesForWeekly = await context.RentalDatesReadOnly.Where(d => user.BranchCodes.Contains(d.BranchCode) && ((d.Recurring && (d.RecurringDate >= defaultDate && d.RecurringDate <= endDate)) || (!d.Recurring && ((d.Date >= defaultDate && d.Date <= endDate) || (d.Date < defaultDate && d.EndDate >= defaultDate))))).ToListAsync();

                            // Weekly invoices come from two queries, run only when sales is set,
                            // each filtered by the configuration rules and then concatenated.
                            var invoiceDatesForWeekly1 = new List<InvoiceDate>();

                            if (sales)
                            {
                                // Takes recurring rows in range, non-recurring rows without a
                                // TransactionDate whose Date is between start and end, and any
                                // non-recurring row whose TransactionDate lies in the inclusive
                                // range.
                                invoiceDatesForWeekly1 = await context.InvoiceDatesReadOnly
                                .Where(d => user.BranchCodes.Contains(d.BranchCode) && ((d.Recurring && (d.RecurringDate >= defaultDate && d.RecurringDate <= endDate)) || (!d.Recurring && ((defaultDate <= d.Date && d.TransactionDate == null && d.Date.Between(defaultDate, endDate)) || (d.TransactionDate >= defaultDate.Date && d.TransactionDate <= endDate)))))
                                .ToListAsync();

                                // Takes non-recurring rows dated within the week whose
                                // TransactionDate is on or before the week start.
                                var invoiceDatesForWeekly2 = await context.InvoiceDatesReadOnly
                                .Where(d => user.BranchCodes.Contains(d.BranchCode) && (!d.Recurring && defaultDate <= d.Date && d.Date <= endDate && d.TransactionDate <= defaultDate))
                                .ToListAsync();


                                // Applies the same hide rules as the daily branch; the weekly
                                // work-order and rental rows are not run through them.
                                var invoiceDatesForWeekly3 = invoiceDatesForWeekly1.Where(i => configs.Contains(i.Type) && mode.Contains(i.Type) && (!configs[i.Type].First().HiddenArgs.Any(h => h.Branches.Count > 0 && h.Branches.Contains(i.BranchCode)) && !configs[i.Type].First().HiddenArgs.Any(h => h.WorkGroups.Count > 0 && h.WorkGroups.Contains(i.WorkGroup)) && !configs[i.Type].First().HiddenArgs.Any(h => h.WorkTypes.Count > 0 && h.WorkTypes.Contains(i.WorkType))));
                                var invoiceDatesForWeekly4 = invoiceDatesForWeekly2.Where(i => configs.Contains(i.Type) && mode.Contains(i.Type) && (!configs[i.Type].First().HiddenArgs.Any(h => h.Branches.Count > 0 && h.Branches.Contains(i.BranchCode)) && !configs[i.Type].First().HiddenArgs.Any(h => h.WorkGroups.Count > 0 && h.WorkGroups.Contains(i.WorkGroup)) && !configs[i.Type].First().HiddenArgs.Any(h => h.WorkTypes.Count > 0 && h.WorkTypes.Contains(i.WorkType))));

                                // ToList materialises the two lazy filters before the rows are
                                // projected below.
                                invoiceDatesForWeekly1 = invoiceDatesForWeekly3.Concat(invoiceDatesForWeekly4).ToList();
                            }

                            // Every work-order, rental and invoice row becomes one count on the
                            // day of its Date, with the same start-day swap for invoices as in the
                            // daily branch, and days are grouped and colored as in the daily
                            // branch. A spanning row brought in by its EndDate is counted on its
                            // own Date, which lies before the week start.
                            return workOrderDatesForWeekly.Where(d => workOrderDatesForWeekly.Count > 0).Select(w => new DailyLoad() { Date = ((DateTime)w.Date).Date, Count = 1, HexColor = (configs.Contains(w.Type) ? configs[w.Type].First().Color.Color : null) })
                                .Concat(rentalDatesForWeekly.Where(w => rentalDatesForWeekly.Count > 0).Select(r => new DailyLoad() { Date = ((DateTime)r.Date).Date, Count = 1, HexColor = (configs.Contains(r.Type) ? configs[r.Type].First().Color.Color : null) }))
                                .Concat(invoiceDatesForWeekly1.Select(g => new DailyLoad() { Date = ((DateTime)g.Date != defaultDate.Date ? (DateTime)g.Date : (DateTime)(g.TransactionDate ?? g.Date)).Date, Count = 1, HexColor = (configs.Contains(g.Type) ? configs[g.Type].First().Color.Color : null) }))
                                .GroupBy(d => d.Date).Select(g => new DailyLoad() { Date = g.Key, Count = g.Count(), HexColor = string.Join("-", configs.Where(c => mode.Contains(c.Key)).Select(c => c.Key == InvoiceType.Sale.ToString() && (context.InvoicesReadOnly.Any(i => i.BranchCode == user.BranchCode) || context.RentalsReadOnly.Any(r => r.BranchCode == user.BranchCode) || context.WorkOrdersReadOnly.Any(w => w.BranchCode == user.BranchCode))
                                    ? configs[c.Key].First().Color.Color
                                    : "00FF00")) }).ToList();
                        // Any other field name yields an empty list.
                        default:
                            return new List<DailyLoad>();
                    }
                }

                // Reached when no user with a company code was found.
                return new List<DailyLoad>();
            }
            catch (Exception ex)
            {
                // Logged under a logger named after the class; throw; rethrows the same exception
                // with its stack trace, so the caller still sees the failure.
                NLog.LogManager.GetLogger(nameof(DispatcherQueries)).Error(ex, "[DispatcherQueries] Query 'GetDailyLoads' failed.");
                throw;
            }
        }

        /// <summary>
        /// Builds map pins for a date range inside a viewport given by its south-west and
        /// north-east corners. Rows are merged first per address, then per coordinate rounded to
        /// four decimals, and each pin takes its color, icon and opacity from its addresses' pin
        /// details.
        /// </summary>
        [GraphQLNonNullType]
        [GraphQLDescription("Retrieves list of PointsOfInterest based on the current mode.")]
        public async Task<List<PointOfInterest>> GetPointsOfInterest([Service] IHttpContextAccessor httpContextAccessor, [Service] IMongoRepository mongoRepository, [Service] IDbContextFactory<CompanyDbContext> factory, [Service] IResolverContext resolverContext, bool openCart, bool openService, bool sale, bool installations, bool services, string startDateString, string endDateString, double swLatitude, double swLongitude, double neLatitude, double neLongitude)
        {
            try
            {
                // As in GetDailyLoads, only "daily" and "weekly" produce pins.
                string type = resolverContext.Field.Name;
                // With openCart and services set, mode is "OpenCartServices"; the weekly branch
                // tests types against it by substring.
                var mode = $"{(openCart ? "OpenCart" : "")}{(openService ? "OpenService" : "")}{(sale ? "Sales" : "")}{(installations ? "Installations" : "")}{(services ? "Services" : "")}";
                // A blank start string means today for daily or the StartOfWeekDate result for
                // weekly; otherwise the string is converted with ToDate.
                var startDate = ((type == "daily") ? ((string.IsNullOrWhiteSpace(startDateString)) ? DateTime.Now.Date : startDateString.ToDate()) : ((string.IsNullOrWhiteSpace(startDateString)) ? DateTime.Now.Date.StartOfWeekDate() : startDateString.ToDate()));
                // Daily always covers one day from startDate and ignores endDateString; weekly
                // uses endDateString when given, otherwise startDate plus seven days.
                var endDate = ((type == "daily") ? startDate.AddDays(1) : ((string.IsNullOrWhiteSpace(endDateString)) ? startDate.AddDays(7) : endDateString.ToDate()));

                var user = await mongoRepository.FirstOrDefaultAsync<User>(u => u.Email == httpContextAccessor.HttpContext.User.Identity.Name);
                // Configurations are grouped by Type; later checks read only the first of each
                // type.
                var configs = (await mongoRepository.Where<DispatcherPinConfiguration>(x => x.Id == user.Id).ToListAsync()).ToLookup(x => x.Type);

                // Without a matched user that has a company code, the method returns an empty
                // list.
                if (user != null && !string.IsNullOrWhiteSpace(user.CompanyCode))
                {
                    // Every query and the final grouping run inside this scope, so the context is
                    // still open when the results are read.
                    using var context = factory.CreateDbContext();
                    switch (type)
                    {
                        case "daily":
                            var wosForDaily = new List<AddressGrouping>();
                            // Work-order address rows are read when any of the four work-order
                            // flags is set. The range here is half-open, start <= date < end, so a
                            // row exactly at endDate belongs to the next period. Each cleared flag
                            // removes only its own type; a type no flag names is never removed.
                            // The address key joins the two street lines with a space, a ZipCode
                            // is built only when some zip field is set, and a missing latitude or
                            // longitude becomes 0.
                            if (openCart || openService || installations || services)
                                wosForDaily = await context.WorkOrderDateAddressesReadOnly
                                        .Where(d => (startDate <= (d.Recurring ? d.RecurringDate : d.Date) && (d.Recurring ? d.RecurringDate : d.Date) < endDate) && (user.BranchCodes.Contains(d.BranchCode) && (openCart || d.Type != InvoiceType.OpenCart.ToString()) && (openService || d.Type != "OpenService") && (installations || d.Type != "Installations") && (services || d.Type != "Services")))
                                        .Select(d => new AddressGrouping
                                        {
                                            Address = new ValueTuple<string, ZipCode>(d.StreetAddress + " " + d.StreetAddress2, (d.ZipCodeCity == null && d.ZipCodeState == null && d.ZipCodeZip == null && d.ZipCodeCounty == null && d.ZipCodeCountry == null) ? null : new ZipCode()
                                            {
                                                City = d.ZipCodeCity,
                                                State = d.ZipCodeState,
                                                Zip = d.ZipCodeZip,
                                                County = d.ZipCodeCounty,
                                                Country = d.ZipCodeCountry,
                                                Latitude = d.ZipCodeLatitude,
                                                Longitude = d.ZipCodeLongitude,
                                            }),
                                            Latitude = d.Latitude ?? 0,
                                            Longitude = d.Longitude ?? 0,
                                            TransactionShipments = new List<ITransactionShipment>() { new WorkOrderShipment() { WorkOrderId = d.WorkOrderId, Product = new Product() { Code = d.ProductCode, Name = d.ProductName }, Customer = new Customer() { Code = d.CustomerCode, Name = d.CustomerName }, BranchCode = d.BranchCode, IdNumber = HelperService.GetTransactionIDNumber(d.WorkOrderNumber, d.RelatedWorkOrderNumber), Quantity = d.Quantity}},
                                            PinDetails = new List<PinDetailsDTO>(),
                                        })
                                        .ToListAsync();

                            // These three stay empty unless openService or sale is set.
                            var ipsForDaily = new List<AddressGrouping>();
                            var opsForDaily = new List<AddressGrouping>();
                            var rpsForDaily = new List<AddressGrouping>();
                            if (openService || sale)
                            {
                                // The first two alternatives together accept any row whose
                                // RecurringDate or Date, chosen by Recurring, passes isBetween
                                // whether or not it has a TransactionDate; the third also accepts
                                // a row whose TransactionDate passes it.
                                ipsForDaily = await context.InvoiceDateAddressesReadOnly
                                        .Where(d => user.BranchCodes.Contains(d.BranchCode) && ((!d.TransactionDate.HasValue && isBetween(d.Recurring ? d.RecurringDate : d.Date, startDate, endDate)) || (d.TransactionDate.HasValue && isBetween(d.Recurring ? d.RecurringDate : d.Date, startDate, endDate)) || (d.TransactionDate.HasValue && isBetween(d.TransactionDate, startDate, endDate))))
                                        .Select(d => new AddressGrouping
                                        {
                                            Address = new ValueTuple<string, ZipCode>(d.StreetAddress + d.StreetAddress2, (d.ZipCodeCity == null && d.ZipCodeState == null && d.ZipCodeZip == null && d.ZipCodeCounty == null && d.ZipCodeCountry == null) ? null : new ZipCode()
                                            {
                                                City = d.ZipCodeCity,
                                                State = d.ZipCodeState,
                                                Zip = d.ZipCodeZip,
                                                County = d.ZipCodeCounty,
                                                Country = d.ZipCodeCountry,
                                                Latitude = d.ZipCodeLatitude,
                                                Longitude = d.ZipCodeLongitude,
                                            }),
                                            Latitude = d.Latitude ?? 0,
                                            Longitude = d.Longitude ?? 0,
                                            TransactionShipments = new List<ITransactionShipment>() { new InvoiceShipment() { InvoiceId = d.InvoiceId, ContractId = d.ContractId, PaymentPlanId = d.PaymentPlanId, RecurringBillingId = d.RecurringBillingId, Product = new Product() { Code = d.ProductCode, Name = d.ProductName }, Customer = new Customer() { Code = d.CustomerCode, Name = d.CustomerName }, BranchCode = d.BranchCode, IdNumber = d.InvoiceNumber, Quantity = d.Quantity } },
                                            PinDetails = new List<PinDetailsDTO>(),
                                        })
                                        .ToListAsync();

                                // The condition reduces to isBetween on DueDate alone, since its
                                // first alternative already contains the second. Payment rows
                                // carry an empty list of transaction shipments.
                                opsForDaily = await context.OutstandingPaymentsReadOnly
                                .Where(o => o.DueDate.HasValue && isBetween(o.DueDate, startDate, endDate) || isBetween(o.DueDate, startDate, endDate))
                                .Select(o => new AddressGrouping
                                {
                                    Address = new ValueTuple<string, ZipCode>(o.StreetAddress + o.StreetAddress2, (o.ZipCodeCity == null && o.ZipCodeState == null && o.ZipCodeCounty == null && o.ZipCodeZip == null && o.ZipCodeCountry == null) ? null : new ZipCode()
                                    {
                                        City = o.ZipCodeCity,
                                        State = o.ZipCodeState,
                                        Zip = o.ZipCodeZip,
                                        Latitude = o.ZipCodeLatitude,
                                        Longitude = o.ZipCodeLongitude,
                                        Country = o.ZipCodeCountry,
                                        County = o.ZipCodeCounty
                                    }),
                                    Latitude = o.Latitude ?? 0,
                                    Longitude = o.Longitude ?? 0,
                                    TransactionShipments = new List<ITransactionShipment>(),
                                    PinDetails = new List<PinDetailsDTO>(),
                                })
                                .ToListAsync();

                                // Rental payments without a DueDate are always included, besides
                                // those whose due date passes isBetween.
                                rpsForDaily = await context.RentalPaymentsReadOnly
                                .Where(r => r.DueDate.HasValue && isBetween(r.DueDate, startDate, endDate) || r.DueDate.HasValue == false)
                                .Select(r => new AddressGrouping
                                {
                                    Address = new ValueTuple<string, ZipCode>(r.StreetAddress + r.StreetAddress2, (r.ZipCodeCity == null && r.ZipCodeState == null && r.ZipCodeCounty == null && r.ZipCodeZip == null && r.ZipCodeCountry == null) ? null : new ZipCode()
                                    {
                                        City = r.ZipCodeCity,
                                        State = r.ZipCodeState,
                                        Zip = r.ZipCodeZip,
                                        Latitude = r.ZipCodeLatitude,
                                        Longitude = r.ZipCodeLongitude,
                                        Country = r.ZipCodeCountry,
                                        County = r.ZipCodeCounty
                                    }),
                                    Latitude = r.Latitude ?? 0,
                                    Longitude = r.Longitude ?? 0,
                                    TransactionShipments = new List<ITransactionShipment>(),
                                    PinDetails = new List<PinDetailsDTO>(),
                                })
                                .ToListAsync();
                            }

                            // Rows from the four sources merge when their (street, ZipCode) key is
                            // equal. The tuple compares the street string by value and the ZipCode
                            // through ZipCode's own Equals, and a null ZipCode only matches
                            // another null.
                            return wosForDaily.Concat(ipsForDaily).Concat(opsForDaily).Concat(rpsForDaily).GroupBy(a => a.Address)
                                .Select(g =>
                                {
                                    // The first row of the group supplies the coordinates, and
                                    // those of later rows with the same key are dropped. Since
                                    // missing values became 0, an address without stored
                                    // coordinates sits at 0, 0.
                                    var latitude = g.FirstOrDefault()?.Latitude ?? 0;
                                    var longitude = g.FirstOrDefault()?.Longitude ?? 0;
                                    // Both lists gather the contents of every row merged into this
                                    // address.
                                    var transactionShipments = new List<ITransactionShipment>();
                                    var pinDetails = new List<PinDetailsDTO>();

                                    // ToList materialises the group once before its rows are
                                    // copied across.
                                    g.ToList().ForEach(a =>
                                    {
                                        transactionShipments.AddRange(a.TransactionShipments);
                                        pinDetails.AddRange(a.PinDetails);
                                    });

                                    return new PointOfInterestAddress
                                    {
                                        Latitude = latitude,
                                        Longitude = longitude,
                                        StreetAddress = g.Key.Item1,
                                        ZipCode = g.Key.Item2,
                                        TransactionShipments = transactionShipments,
                                        PinDetails = pinDetails
                                    };
                                })
                                .Where(a => swLatitude <= a.Latitude && a.Latitude <= neLatitude && swLongitude <= a.Longitude && a.Longitude <= neLongitude)
                                .GroupBy(a => new { Latitude = Math.Round(a.Latitude, 4), Longitude = Math.Round(a.Longitude, 4) })
                                .Select(g =>
                                {
                                    // All addresses that share the rounded point go onto one pin.
                                    var addresses = g.ToList();
                                    var pinDetails = addresses.SelectMany(a => a.PinDetails);

                                    // For each attribute the detail with the lowest priority
                                    // number wins. OrderBy is stable, so ties keep the order the
                                    // addresses were grouped in. When no detail sets a value, the
                                    // pin gets null for it.
                                    var pinColor = pinDetails.Where(p => p.Color != null).OrderBy(p => p.ColorPriority).FirstOrDefault()?.Color.Color;
                                    var pinIcon = pinDetails.Where(p => p.Icon != null).OrderBy(p => p.IconPriority).FirstOrDefault()?.Icon.Icon;
                                    var pinOpacity = pinDetails.Where(p => p.Opacity.HasValue).OrderBy(p => p.OpacityPriority).FirstOrDefault()?.Opacity;

                                    // The pin sits at the rounded coordinates, not at any single
                                    // address's exact point.
                                    return new PointOfInterest()
                                    {
                                        Latitude = g.Key.Latitude,
                                        Longitude = g.Key.Longitude,
                                        Addresses = addresses,
                                        PinColor = pinColor,
                                        PinIcon = pinIcon,
                                        PinOpacity = pinOpacity
                                    };
                                })
                                .ToList();

                        // The weekly branch reads the same sources with the same date and flag
                        // rules, builds the address string differently and then filters rows by
                        // the pin configuration rules.
                        case "weekly":
                            var wosForWeekly = new List<AddressGrouping>();
                            // Without zip data the key is the two street lines joined by a space;
                            // with it, the key becomes "{StreetAddress} {City}, {State} {Zip}",
                            // which drops StreetAddress2.
                            if (openCart || openService || installations || services)
                                wosForWeekly = await context.WorkOrderDateAddressesReadOnly
                                    .Where(w => (startDate <= (w.Recurring ? w.RecurringDate : w.Date) && (w.Recurring ? w.RecurringDate : w.Date) < endDate) && user.BranchCodes.Contains(w.BranchCode) && user.BranchCodes.Contains(w.BranchCode) && (openCart || w.Type != InvoiceType.OpenCart.ToString()) && (openService || w.Type != "OpenService") && (installations || w.Type != "Installations") && (services || w.Type != "Services"))
                                    .Select(d => new AddressGrouping
                                    {
                                        Address = new ValueTuple<string, ZipCode>((d.ZipCodeCity == null && d.ZipCodeState == null && d.ZipCodeZip == null && d.ZipCodeCounty == null && d.ZipCodeCountry == null) ? d.StreetAddress + " " + d.StreetAddress2 : d.StreetAddress + " " + d.ZipCodeCity + "," + " " + d.ZipCodeState + " " + d.ZipCodeZip, (d.ZipCodeCity == null && d.ZipCodeState == null && d.ZipCodeZip == null && d.ZipCodeCounty == null && d.ZipCodeCountry == null) ? null : new ZipCode()
                                        {
                                            City = d.ZipCodeCity,
                                            State = d.ZipCodeState,
                                            Zip = d.ZipCodeZip,
                                            County = d.ZipCodeCounty,
                                            Country = d.ZipCodeCountry,
                                            Latitude = d.ZipCodeLatitude,
                                            Longitude = d.ZipCodeLongitude,
                                        }),
                                        Latitude = d.Latitude ?? 0,
                                        Longitude = d.Longitude ?? 0,
                                        TransactionShipments = new List<ITransactionShipment>() { new WorkOrderShipment() { WorkOrderId = d.WorkOrderId, Product = new Product() { Code = d.ProductCode, Name = d.ProductName }, Customer = new Customer() { Code = d.CustomerCode, Name = d.CustomerName }, BranchCode = d.BranchCode, IdNumber = HelperService.GetTransactionIDNumber(d.WorkOrderNumber, d.RelatedWorkOrderNumber), Quantity = d.Quantity} },
                                        PinDetails = new List<PinDetailsDTO>(),
                                    })
                                    .ToListAsync();

                            // These stay empty unless openService or sale is set.
                            var ipsForWeekly = new List<AddressGrouping>();
                            var opsForWeekly = new List<AddressGrouping>();
                            var rpsForWeekly = new List<AddressGrouping>();
                            if (openService || sale)
                            {
                                // The address string follows the work-order form, so the same
                                // street and zip from different sources gives the same key in the
                                // grouping below.
                                ipsForWeekly = await context.InvoiceDateAddressesReadOnly
                                    .Where(d => user.BranchCodes.Contains(d.BranchCode) && ((!d.TransactionDate.HasValue && isBetween(d.Recurring ? d.RecurringDate : d.Date, startDate, endDate)) || (d.TransactionDate.HasValue && isBetween(d.Recurring ? d.RecurringDate : d.Date, startDate, endDate)) || (d.TransactionDate.HasValue && isBetween(d.TransactionDate, startDate, endDate))))
                                    .Select(d => new AddressGrouping
                                    {
                                        Address = new ValueTuple<string, ZipCode>((d.ZipCodeCity == null && d.ZipCodeState == null && d.ZipCodeZip == null && d.ZipCodeCounty == null && d.ZipCodeCountry == null) ? d.StreetAddress + " " + d.StreetAddress2 : d.StreetAddress + " " + d.ZipCodeCity + "," + " " + d.ZipCodeState + " " + d.ZipCodeZip, (d.ZipCodeCity == null && d.ZipCodeState == null && d.ZipCodeZip == null && d.ZipCodeCounty == null && d.ZipCodeCountry == null) ? null : new ZipCode()
                                        {
                                            City = d.ZipCodeCity,
                                            State = d.ZipCodeState,
                                            Zip = d.ZipCodeZip,
                                            County = d.ZipCodeCounty,
                                            Country = d.ZipCodeCountry,
                                            Latitude = d.ZipCodeLatitude,
                                            Longitude = d.ZipCodeLongitude,
                                        }),
                                        Latitude = d.Latitude ?? 0,
                                        Longitude = d.Longitude ?? 0,
                                        TransactionShipments = new List<ITransactionShipment>() { new InvoiceShipment() { InvoiceId = d.InvoiceId, ContractId = d.ContractId, PaymentPlanId = d.PaymentPlanId, RecurringBillingId = d.RecurringBillingId, Product = new Product() { Code = d.ProductCode, Name = d.ProductName }, Customer = new Customer() { Code = d.CustomerCode, Name = d.CustomerName }, BranchCode = d.BranchCode, IdNumber = d.InvoiceNumber, Quantity =d.Quantity } },
                                        PinDetails = new List<PinDetailsDTO>(),
                                    })
                                    .ToListAsync();

                                // As in the daily branch, only isBetween on DueDate decides.
                                opsForWeekly = await context.OutstandingPaymentsReadOnly
                                .Where(o => o.DueDate.HasValue && isBetween(o.DueDate, startDate, endDate)
                                    || isBetween(o.DueDate, startDate, endDate))
                                .Select(o => new AddressGrouping
                                {
                                    Address = new ValueTuple<string, ZipCode>((o.ZipCodeCity == null && o.ZipCodeState == null && o.ZipCodeZip == null && o.ZipCodeCounty == null && o.ZipCodeCountry == null) ? o.StreetAddress + " " + o.StreetAddress2 : o.StreetAddress + " " + o.ZipCodeCity + "," + " " + o.ZipCodeState + " " + o.ZipCodeZip, (o.ZipCodeCity == null && o.ZipCodeState == null && o.ZipCodeZip == null && o.ZipCodeCounty == null && o.ZipCodeCountry == null) ? null : new ZipCode()
                                    {
                                        City = o.ZipCodeCity,
                                        State = o.ZipCodeState,
                                        Zip = o.ZipCodeZip,
                                        Latitude = o.ZipCodeLatitude,
                                        Longitude = o.ZipCodeLongitude,
                                        Country = o.ZipCodeCountry,
                                        County = o.ZipCodeCounty
                                    }),
                                    Latitude = o.Latitude ?? 0,
                                    Longitude = o.Longitude ?? 0,
                                    TransactionShipments = new List<ITransactionShipment>(),
                                    PinDetails = new List<PinDetailsDTO>(),
                                })
                                .ToListAsync();

                                // Rental payments without a DueDate are always included.
                                rpsForWeekly = await context.RentalPaymentsReadOnly
                                .Where(r => r.DueDate.HasValue && isBetween(r.DueDate, startDate, endDate) || r.DueDate.HasValue == false)
                                .Select(r => new AddressGrouping
                                {
                                    Address = new ValueTuple<string, ZipCode>((r.ZipCodeCity == null && r.ZipCodeState == null && r.ZipCodeZip == null && r.ZipCodeCounty == null && r.ZipCodeCountry == null) ? r.StreetAddress + " " + r.StreetAddress2 : r.StreetAddress + " " + r.ZipCodeCity + "," + " " + r.ZipCodeState + " " + r.ZipCodeZip, (r.ZipCodeCity == null && r.ZipCodeState == null && r.ZipCodeZip == null && r.ZipCodeCounty == null && r.ZipCodeCountry == null) ? null : new ZipCode()
                                    {
                                        City = r.ZipCodeCity,
                                        State = r.ZipCodeState,
                                        Zip = r.ZipCodeZip,
                                        Latitude = r.ZipCodeLatitude,
                                        Longitude = r.ZipCodeLongitude,
                                        Country = r.ZipCodeCountry,
                                        County = r.ZipCodeCounty
                                    }),
                                    Latitude = r.Latitude ?? 0,
                                    Longitude = r.Longitude ?? 0,
                                    TransactionShipments = new List<ITransactionShipment>(),
                                    PinDetails = new List<PinDetailsDTO>(),
                                })
                                .ToListAsync();
                            }

                            // Rows with no transaction shipments, here the payment rows, always
                            // pass. Other rows are judged by their first shipment's type: it needs
                            // a configuration and must occur in mode. The first configuration of
                            // that type then hides the row when any HiddenArgs entry lists a
                            // branch, customer code, work type or product code that matches any of
                            // the row's shipments; empty lists hide nothing, because Any over them
                            // is false. The daily branch has no such filter.
                            return wosForWeekly.Concat(ipsForWeekly).Concat(opsForWeekly).Concat(rpsForWeekly)
                                .Where(t => t.TransactionShipments.Count == 0 ||
                                    configs.Contains(t.TransactionShipments.FirstOrDefault()?.Type) &&
                                    mode.Contains(t.TransactionShipments.FirstOrDefault().Type) &&
                                    (
                                        !configs[t.TransactionShipments.FirstOrDefault().Type].First().HiddenArgs.Any(h => h.Branches.Any(b => t.TransactionShipments.Any(tr => tr.BranchCode == b))) &&
                                        !configs[t.TransactionShipments.FirstOrDefault().Type].First().HiddenArgs.Any(h => h.Customers.Any(c => t.TransactionShipments.Any(tr => tr.Customer.Code == c))) &&
                                        !configs[t.TransactionShipments.FirstOrDefault().Type].First().HiddenArgs.Any(h => h.WorkTypes.Any(w => t.TransactionShipments.Any(tr => tr.WorkType == w))) &&
                                        !configs[t.TransactionShipments.FirstOrDefault().Type].First().HiddenArgs.Any(h => h.Products.Any(p => t.TransactionShipments.Any(tr => tr.Product.Code == p)))
                                    )
                                )
                                .GroupBy(a => a.Address)
                                .Select(g =>
                                {
                                    // The first row in the group supplies the coordinates; missing
                                    // values were already turned into 0.
                                    var latitude = g.FirstOrDefault()?.Latitude ?? 0;
                                    var longitude = g.FirstOrDefault()?.Longitude ?? 0;
                                    // Both lists gather the contents of every row merged into this
                                    // address.
                                    var transactionShipments = new List<ITransactionShipment>();
                                    var pinDetails = new List<PinDetailsDTO>();

                                    g.ToList().ForEach(a =>
                                    {
                                        transactionShipments.AddRange(a.TransactionShipments);
                                        pinDetails.AddRange(a.PinDetails);
                                    });

                                    return new PointOfInterestAddress
                                    {
                                        Latitude = latitude,
                                        Longitude = longitude,
                                        StreetAddress = g.Key.Item1,
                                        ZipCode = g.Key.Item2,
                                        TransactionShipments = transactionShipments,
                                        PinDetails = pinDetails
                                    };
                                })
                                .Where(a => swLatitude <= a.Latitude && a.Latitude <= neLatitude && swLongitude <= a.Longitude && a.Longitude <= neLongitude)
                                .GroupBy(a => new { Latitude = Math.Round(a.Latitude, 4), Longitude = Math.Round(a.Longitude, 4) })
                                .Select(g =>
                                {
                                    // Addresses are grouped on the rounded point exactly as in the
                                    // daily branch.
                                    var addresses = g.ToList();
                                    var pinDetails = addresses.SelectMany(a => a.PinDetails);

                                    // The lowest priority number wins for each attribute, with
                                    // null when no detail sets a value.
                                    var pinColor = pinDetails.Where(p => p.Color != null).OrderBy(p => p.ColorPriority).FirstOrDefault()?.Color.Color;
                                    var pinIcon = pinDetails.Where(p => p.Icon != null).OrderBy(p => p.IconPriority).FirstOrDefault()?.Icon.Icon;
                                    var pinOpacity = pinDetails.Where(p => p.Opacity.HasValue).OrderBy(p => p.OpacityPriority).FirstOrDefault()?.Opacity;

                                    return new PointOfInterest()
                                    {
                                        Latitude = g.Key.Latitude,
                                        Longitude = g.Key.Longitude,
                                        Addresses = addresses,
                                        PinColor = pinColor,
                                        PinIcon = pinIcon,
                                        PinOpacity = pinOpacity
                                    };
                                })
                                .ToList();
                        // Any other field name yields an empty list.
                        default:
                            return new List<PointOfInterest>();
                    }
                }

                // Reached when no user with a company code was found.
                return new List<PointOfInterest>();
            }
            catch (Exception ex)
            {
                // Logged under a logger named after the class, then rethrown unchanged.
                NLog.LogManager.GetLogger(nameof(DispatcherQueries)).Error(ex, "[DispatcherQueries] Query 'GetPointsOfInterest' failed.");
                throw;
            }
        }

        /// <summary>
        /// Returns route stops for one delivery day or one shipment as points ordered by driver
        /// time. With allStops each shipment adds pickup, delivery and return points; otherwise it
        /// adds only pickup and return.
        /// </summary>
        [GraphQLNonNullType]
        [GraphQLDescription("Retrieves list of IShipments for a given mode and decodes an optimized polyline if available.")]
        public async Task<List<Coordinates>> GetShipments([Service] IHttpContextAccessor httpContextAccessor, [Service] IDbContextFactory<CompanyDbContext> factory, [Service] IResolverContext resolverContext, bool packages, bool transfers, bool installations, bool services, DateTime? deliveryDate, List<int> woIds, string shipmentId, bool includeCustomers, bool allStops)
        {
            try
            {
                // The time of day is dropped, and a missing date means today.
                deliveryDate = deliveryDate.HasValue ? deliveryDate.Value.Date : DateTime.Now.Date;
                // A blank shipmentId becomes 0; any other text goes through int.Parse, which
                // throws on non-numeric input, and the catch below logs and rethrows that.
                var shipmentIdInt = String.IsNullOrWhiteSpace(shipmentId) ? 0 : int.Parse(shipmentId);
                using var context = factory.CreateDbContext();

                // The two branches run the same three queries and differ only in how many points
                // each shipment yields.
                if (allStops)
                {
                    var wosForIndividualStops = new List<WorkOrderShipment>();
                    // Work-order shipments are read when packages, services or installations is
                    // set; packages admits OpenCart, services Services and installations
                    // Installations. A row matches by delivery day only while shipmentIdInt is 0
                    // or less, or by ShipmentId equal to shipmentIdInt, so with a blank id a row
                    // whose ShipmentId is 0 also matches. An empty woIds list keeps every work
                    // order.
                    if (packages || services || installations)
                        wosForIndividualStops = context.WorkOrderShipmentsReadOnly
                            .Where(w => (packages || w.Type != InvoiceType.OpenCart.ToString()) && (services || w.Type != "Services") && (installations || w.Type != "Installations")
                                && ((shipmentIdInt <= 0 && DbFunctions.TruncateTimeWithoutTime(deliveryDate) == DbFunctions.TruncateTimeWithoutTime(w.DeliveryDate)) || w.ShipmentId == shipmentIdInt) && (woIds.Count == 0 || woIds.Contains(w.WorkOrderId)))
                            .ToList();

                    var ipsForIndividualStops = new List<InvoiceShipment>();
                    // Invoice shipments come only with transfers and have no type or woIds filter.
                    if (transfers)
                    {
                        ipsForIndividualStops = context.InvoiceShipmentsReadOnly
                            .Where(i => ((shipmentIdInt <= 0 && DbFunctions.TruncateTimeWithoutTime(deliveryDate) == DbFunctions.TruncateTimeWithoutTime(i.DeliveryDate)) || i.ShipmentId == shipmentIdInt))
                            .ToList();
                    }

                    var rpsForIndividualStops = new List<RentalShipment>();

                    // Rental shipments are read for packages or transfers; OpenCart rentals only
                    // when packages is set.
                    if (packages || transfers)
                        rpsForIndividualStops = context.RentalShipmentsReadOnly
                            .Where(r => (packages || r.Type != InvoiceType.OpenCart.ToString()) && ((shipmentIdInt <= 0 && DbFunctions.TruncateTimeWithoutTime(deliveryDate) == DbFunctions.TruncateTimeWithoutTime(r.DeliveryDate)) || r.ShipmentId == shipmentIdInt))
                            .ToList();
                    // Each shipment expands into three points: pickup at its driver time, delivery
                    // at its dropped time or else DriversMayArriveAfter, and the return side trip
                    // at its dropped time or else DriversMayReturnAfter. The points are anonymous
                    // objects in dynamic arrays, so the Select and OrderBy below bind at run time.
                    // A null point gives 0 for both coordinates.
                    return wosForIndividualStops.SelectMany(w =>
                        new dynamic[]
                        {
                            new { Coordinates = w.PickupPointCoordinates, DriverTime = w.PickupDriverTime, Product = w.Product.Name },
                            new { Coordinates = w.DeliveryPointCoordinates, DriverTime = w.DeliveryDroppedDateTime ?? w.DriversMayArriveAfter, Product = w.Product.Name },
                            new { Coordinates = w.ReturnSideThoughPointCoordinates, DriverTime = w.ReturnSideThoughDroppedDateTime ?? w.DriversMayReturnAfter, Product = w.Product.Name }
                        })
                        .Concat(ipsForIndividualStops.SelectMany(i =>
                            new dynamic[]
                            {
                                new { Coordinates = i.PickupPointCoordinates, DriverTime = i.PickupDriverTime, Product = i.Product.Name },
                                new { Coordinates = i.DeliveryPointCoordinates, DriverTime = i.DeliveryDroppedDateTime ?? i.DriversMayArriveAfter, Product = i.Product.Name },
                                new { Coordinates = i.ReturnSideThoughPointCoordinates, DriverTime = i.ReturnSideThoughDroppedDateTime ?? i.DriversMayReturnAfter, Product = i.Product.Name }
                            }))
                        .Concat(rpsForIndividualStops.SelectMany(r =>
                            new dynamic[]
                            {
                                new { Coordinates = r.PickupPointCoordinates, DriverTime = r.PickupDriverTime, Product = r.Product.Name },
                                new { Coordinates = r.DeliveryPointCoordinates, DriverTime = r.DeliveryDroppedDateTime ?? r.DriversMayArriveAfter, Product = r.Product.Name },
                                new { Coordinates = r.ReturnSideThoughPointCoordinates, DriverTime = r.ReturnSideThoughDroppedDateTime ?? r.DriversMayReturnAfter, Product = r.Product.Name }
                            }))
                            .Select(c => new Coordinates(c.Coordinates?.Coordinate.X ?? 0, c.Coordinates?.Coordinate.Y ?? 0, c.DriverTime, c.Product))
                            .OrderBy(c => c.DriverTime)
                            .ToList();
                }
                else
                {
                    // Same type, day, shipment id and woIds rules as the allStops branch.
                    var wosForBookendStops = new List<WorkOrderShipment>();
                    if (packages || services || installations)
                        wosForBookendStops = context.WorkOrderShipmentsReadOnly
                            .Where(w => (packages || w.Type != InvoiceType.OpenCart.ToString()) && (services || w.Type != "Services") && (installations || w.Type != "Installations")
                                && ((shipmentIdInt <= 0 && DbFunctions.TruncateTimeWithoutTime(deliveryDate) == DbFunctions.TruncateTimeWithoutTime(w.DeliveryDate)) || w.ShipmentId == shipmentIdInt) && (woIds.Count == 0 || woIds.Contains(w.WorkOrderId)))
                            .ToList();

                    // Invoice shipments again come only with transfers.
                    var ipsForBookendStops = new List<InvoiceShipment>();
                    if (transfers)
                    {
                        ipsForBookendStops = context.InvoiceShipmentsReadOnly
                            .Where(i => ((shipmentIdInt <= 0 && DbFunctions.TruncateTimeWithoutTime(deliveryDate) == DbFunctions.TruncateTimeWithoutTime(i.DeliveryDate)) || i.ShipmentId == shipmentIdInt))
                            .ToList();
                    }

                    // Rental shipments again need packages or transfers.
                    var rpsForBookendStops = new List<RentalShipment>();

                    if (packages || transfers)
                        rpsForBookendStops = context.RentalShipmentsReadOnly
                            .Where(r => (packages || r.Type != InvoiceType.OpenCart.ToString()) && ((shipmentIdInt <= 0 && DbFunctions.TruncateTimeWithoutTime(deliveryDate) == DbFunctions.TruncateTimeWithoutTime(r.DeliveryDate)) || r.ShipmentId == shipmentIdInt))
                            .ToList();
                    // Only the pickup and return side points are kept, so the route shows where
                    // each shipment starts and finishes, ordered by driver time.
                    return wosForBookendStops.SelectMany(w =>
                        new dynamic[]
                        {
                            new { Coordinates = w.PickupPointCoordinates, DriverTime = w.PickupDriverTime, Product = w.Product.Name },
                            new { Coordinates = w.ReturnSideThoughPointCoordinates, DriverTime = w.ReturnSideThoughDroppedDateTime ?? w.DriversMayReturnAfter, Product = w.Product.Name }
                        })
                        .Concat(ipsForBookendStops.SelectMany(i =>
                            new dynamic[]
                            {
                                new { Coordinates = i.PickupPointCoordinates, DriverTime = i.PickupDriverTime, Product = i.Product.Name },
                                new { Coordinates = i.ReturnSideThoughPointCoordinates, DriverTime = i.ReturnSideThoughDroppedDateTime ?? i.DriversMayReturnAfter, Product = i.Product.Name }
                            }))
                        .Concat(rpsForBookendStops.SelectMany(r =>
                            new dynamic[]
                            {
                                new { Coordinates = r.PickupPointCoordinates, DriverTime = r.PickupDriverTime, Product = r.Product.Name },
                                new { Coordinates = r.ReturnSideThoughPointCoordinates, DriverTime = r.ReturnSideThoughDroppedDateTime ?? r.DriversMayReturnAfter, Product = r.Product.Name }
                            }))
                            .Select(c => new Coordinates(c.Coordinates?.Coordinate.X ?? 0, c.Coordinates?.Coordinate.Y ?? 0, c.DriverTime, c.Product))
                            .OrderBy(c => c.DriverTime)
                            .ToList();
                }
            }
            catch (Exception ex)
            {
                // Logged under a logger named after the class, then rethrown unchanged.
                NLog.LogManager.GetLogger(nameof(DispatcherQueries)).Error(ex, "[DispatcherQueries] Query 'GetShipments' failed.");
                throw;
            }
        }

        /// <summary>
        /// Returns at most 1000 results, one per customer and product pair, whose pipe-joined text
        /// contains the search term, ignoring case.
        /// </summary>
        [GraphQLDescription("Retrieves list of search Results based on the search term provided.")]
        public async Task<List<SearchResult>> GetSearchResults([Service] IDbContextFactory<CompanyDbContext> factory, bool openCart, bool openService, bool sale, bool installations, bool services, string search)
        {
            try
            {
                // With start fixed at 0 and limit at 1000, every call returns the first page.
                int start = 0;
                int limit = 1000;
                using var context = factory.CreateDbContext();
                {
                    // Only the type filter runs in the database; after AsEnumerable the projection
                    // and text match run in memory, and the sequence stays lazy until the final
                    // ToList, while the context is still open. Null fields join as empty text, so
                    // a row without work-order numbers gives "||Product|Name|Code", and the trims
                    // strip the outer pipes while empty middle fields keep theirs. A blank search
                    // keeps every row.
                    var wosDataset = context.WorkOrderDateAddressesReadOnly
                        .Where(d => (openCart || d.Type != InvoiceType.OpenCart.ToString()) && (openService || d.Type != "OpenService") && (installations || d.Type != "Installations") && (services || d.Type != "Services"))
                        .AsEnumerable()
                        .Select(d => new SearchResult()
                        {
                            SearchData = (d.WorkOrderNumber + "|" + d.RelatedWorkOrderNumber + "|" + d.ProductName + "|" + d.CustomerName + "|" + d.CustomerCode).TrimStart('|').TrimEnd('|'),
                            Type = d.Type,
                            Customer = new Customer() { Code = d.CustomerCode, Name = d.CustomerName },
                            Product = new Product() { Code = d.ProductCode, Name = d.ProductName },
                            WorkOrderId = d.WorkOrderId,
                            WorkOrderNumber = d.WorkOrderNumber,
                            BranchCode = d.BranchCode,
                            Date = d.Date,
                            RecurringDate = d.RecurringDate,
                            EndDate = d.EndDate,
                            StreetAddress = d.StreetAddress,
                            StreetAddress2 = d.StreetAddress2,
                            ZipCodeCity = d.ZipCodeCity,
                            ZipCodeState = d.ZipCodeState,
                            ZipCodeZip = d.ZipCodeZip
                        })
                        .Where(g => string.IsNullOrWhiteSpace(search) || g.SearchData.Contains(search, StringComparison.OrdinalIgnoreCase));

                    // These three stay empty unless openService or sale is set.
                    var ipsDataset = new List<SearchResult>();
                    var opsDataset = new List<SearchResult>();
                    var rpsDataset = new List<SearchResult>();
                    if (openService || sale)
                    {
                        // Each source here is read in full with no type filter before matching in
                        // memory. The invoice number gets a suffix for each set id in the order
                        // CON, PPL, REC: a contract and a recurring billing id give the number
                        // plus "CONREC", and none set gives the bare number.
                        ipsDataset = context.InvoiceDateAddressesReadOnly
                            .AsEnumerable()
                            .Select(d => new SearchResult()
                            {
                                SearchData = (((d.ContractId.HasValue ? "CON" : "") + (d.PaymentPlanId.HasValue ? "PPL" : "") + (d.RecurringBillingId.HasValue ? "REC" : "") == "" ? d.InvoiceNumber : d.InvoiceNumber + ((d.ContractId.HasValue ? "CON" : "") + (d.PaymentPlanId.HasValue ? "PPL" : "") + (d.RecurringBillingId.HasValue ? "REC" : ""))) + "|" + d.ProductName + "|" + d.CustomerName + "|" + d.CustomerCode).TrimStart('|').TrimEnd('|'),
                                Type = d.Type,
                                Customer = new Customer() { Code = d.CustomerCode, Name = d.CustomerName },
                                Product = new Product() { Code = d.ProductCode, Name = d.ProductName },
                                InvoiceId = d.InvoiceId,
                                ContractId = d.ContractId,
                                PaymentPlanId = d.PaymentPlanId,
                                RecurringBillingId = d.RecurringBillingId,
                                InvoiceNumber = d.InvoiceNumber,
                                BranchCode = d.BranchCode,
                                Date = d.Date,
                                RecurringDate = d.RecurringDate,
                                StreetAddress = d.StreetAddress,
                                StreetAddress2 = d.StreetAddress2,
                                ZipCodeCity = d.ZipCodeCity,
                                ZipCodeState = d.ZipCodeState,
                                ZipCodeZip = d.ZipCodeZip
                            })
                            .Where(g => string.IsNullOrWhiteSpace(search) || g.SearchData.Contains(search, StringComparison.OrdinalIgnoreCase))
                            .ToList();

                        // Payment text holds only customer code, customer name and reference
                        // number, so product names are not searched here.
                        opsDataset = context.OutstandingPaymentsReadOnly
                            .AsEnumerable()
                            .Select(o => new SearchResult()
                            {
                                SearchData = (o.CustomerCode + "|" + o.CustomerName + "|" + o.ReferenceNumber).TrimStart('|').TrimEnd('|'),
                                Type = o.Type,
                                Customer = new Customer() { Code = o.CustomerCode, Name = o.CustomerName },
                                Product = new Product() { Code = o.ProductCode, Name = o.ProductName },
                                InvoiceId = o.InvoiceId,
                                ReferenceNumber = o.ReferenceNumber,
                                BranchCode = o.BranchCode,
                                DueDate = o.DueDate,
                                StreetAddress = o.StreetAddress,
                                StreetAddress2 = o.StreetAddress2,
                                ZipCodeCity = o.ZipCodeCity,
                                ZipCodeState = o.ZipCodeState,
                                ZipCodeZip = o.ZipCodeZip,
                            })
                            .Where(g => string.IsNullOrWhiteSpace(search) || g.SearchData.Contains(search, StringComparison.OrdinalIgnoreCase))
                            .ToList();

                        // Rental payments use the same text and carry RentalId instead of
                        // InvoiceId.
                        rpsDataset = context.RentalPaymentsReadOnly
                            .AsEnumerable()
                            .Select(r => new SearchResult()
                            {
                                SearchData = (r.CustomerCode + "|" + r.CustomerName + "|" + r.ReferenceNumber).TrimStart('|').TrimEnd('|'),
                                Type = r.Type,
                                Customer = new Customer() { Code = r.CustomerCode, Name = r.CustomerName },
                                Product = new Product() { Code = r.ProductCode, Name = r.ProductName },
                                RentalId = r.RentalId,
                                ReferenceNumber = r.ReferenceNumber,
                                BranchCode = r.BranchCode,
                                DueDate = r.DueDate,
                                StreetAddress = r.StreetAddress,
                                StreetAddress2 = r.StreetAddress2,
                                ZipCodeCity = r.ZipCodeCity,
                                ZipCodeState = r.ZipCodeState,
                                ZipCodeZip = r.ZipCodeZip,
                            })
                            .Where(g => string.IsNullOrWhiteSpace(search) || g.SearchData.Contains(search, StringComparison.OrdinalIgnoreCase))
                            .ToList();
                    }

                    // Work orders come first in the concatenation, so when a work order and an
                    // invoice share customer and product codes, the work order is the one kept.
                    // The key joins the two codes with "-", and a null code counts as empty text.
                    return wosDataset.Concat(ipsDataset).Concat(opsDataset).Concat(rpsDataset)
                        .GroupBy(s => s.Customer.Code + "-" + s.Product.Code).Select(g => g.FirstOrDefault()).Skip(start).Take(limit).ToList();
                }
            }
            catch (Exception ex)
            {
                // Logged under a logger named after the class, then rethrown unchanged.
                NLog.LogManager.GetLogger(nameof(DispatcherQueries)).Error(ex, "[DispatcherQueries] Query 'GetSearchResults' failed.");
                throw;
            }
        }
    }
}
