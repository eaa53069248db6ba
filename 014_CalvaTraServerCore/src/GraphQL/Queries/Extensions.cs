/*
 * Static helpers for dispatch queries. They count rentals, work orders and invoices by the load
 * status of their first shipment, count date records by weekday, and narrow date queries to an
 * eight-day window. They also choose pin color, icon and opacity by evaluating configured rule
 * expressions against a record and its shipment. No state is shared between calls, and the pin
 * helpers evaluate every rule again on each call.
 */
using DynamicExpresso;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;
using HotChocolate.Execution.Processing;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using HotChocolate.Language;
using System.Text.Json.Serialization;
using HotChocolate;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    public static class Extensions
    {
        /// <summary>
        /// Only the first shipment's load status counts. A record with a null Shipments list is
        /// dropped. An empty list yields a null first shipment whose status becomes "", so it is
        /// counted only if statuses contains "". Example: with statuses {"Open","Dispatched"} and
        /// rentals whose first loads are Open, Closed and missing, the result is 1.
        /// </summary>
        public static int GetCount(this IEnumerable<Rental> dispatches, params string[] statuses)
        {
            return dispatches.Where(d => d.Shipments != null || d.Shipments?.Count > 0).Select(d => d.Shipments.FirstOrDefault()).Where(d => statuses.Contains(d?.Shipment?.Load?.Status ?? "")).Count();
        }

        /// <summary>
        /// Wraps the single status in a one-element array and defers to the params overload.
        /// </summary>
        public static int GetCount(this IEnumerable<Rental> dispatches, string statuses)
        {
            return dispatches.GetCount(new string[] { statuses });
        }

        /// <summary>
        /// Same rule as the Rental overload: only the first shipment is read, and a missing
        /// Shipment or Load is treated as status "".
        /// </summary>
        public static int GetCount(this IEnumerable<WorkOrder> dispatches, string[] statuses)
        {
            return dispatches.Where(d => d.Shipments != null || d.Shipments?.Count > 0).Select(d => d.Shipments.FirstOrDefault()).Where(d => statuses.Contains(d?.Shipment?.Load?.Status ?? "")).Count();
        }

        /// <summary>
        /// Wraps the single status in a one-element array and defers to the array overload.
        /// </summary>
        public static int GetCount(this IEnumerable<WorkOrder> dispatches, string statuses)
        {
            return dispatches.GetCount(new string[] { statuses });
        }

        /// <summary>
        /// Same first-shipment rule as the Rental and WorkOrder overloads.
        /// </summary>
        public static int GetCount(this IEnumerable<Invoice> dispatches, string[] statuses)
        {
            return dispatches.Where(d => d.Shipments != null || d.Shipments?.Count > 0).Select(d => d.Shipments.FirstOrDefault()).Where(d => statuses.Contains(d?.Shipment?.Load?.Status ?? "")).Count();
        }

        /// <summary>
        /// Wraps the single status in a one-element array and defers to the array overload.
        /// </summary>
        public static int GetCount(this IEnumerable<Invoice> dispatches, string status)
        {
            return dispatches.GetCount(new string[] { status });
        }

        /// <summary>
        /// day must equal DayOfWeek.ToString(), which gives English names such as "Monday",
        /// compared case-sensitively. A record whose start and end fall on that same weekday is
        /// counted once, not twice.
        /// </summary>
        public static int GetDailyRentals(this List<RentalDate> rentalTransportDates, string day)
        {
            return rentalTransportDates.Count(r => r.EndDate.DayOfWeek.ToString() == day || r.StartDate.DayOfWeek.ToString() == day);
        }

        /// <summary>
        /// Same weekday test as GetDailyRentals, applied to work order dates.
        /// </summary>
        public static int GetDailyWorkOrders(this List<WorkOrderDate> rentalTransportDates, string day)
        {
            return rentalTransportDates.Count(r => r.EndDate.DayOfWeek.ToString() == day || r.StartDate.DayOfWeek.ToString() == day);
        }

        /// <summary>
        /// Same weekday test as GetDailyRentals, applied to invoice dates.
        /// </summary>
        public static int GetDailyInvoices(this List<InvoiceDate> rentalTransportDates, string day)
        {
            return rentalTransportDates.Count(r => r.EndDate.DayOfWeek.ToString() == day || r.StartDate.DayOfWeek.ToString() == day);
        }

        /// <summary>
        /// The window runs from date's midnight to seven days later, inclusive at both ends, which
        /// makes eight calendar days. For date = the 3rd, records starting or ending on the 3rd
        /// through the 10th match. Time of day is ignored on both sides, and a record that starts
        /// before the window and ends after it does not match.
        /// </summary>
        public static IQueryable<RentalDate> GetRentalsForDate(this IQueryable<RentalDate> query, DateTime date)
        {
            return query.Where(d =>
                (d.StartDate.Date >= date.Date && d.StartDate.Date <= date.Date.AddDays(7)) ||
                (d.EndDate.Date >= date.Date && d.EndDate.Date <= date.Date.AddDays(7))
            );
        }

        /// <summary>
        /// Same eight-day inclusive window as GetRentalsForDate, for work order dates.
        /// </summary>
        public static IQueryable<WorkOrderDate> GetWorkOrdersForDate(this IQueryable<WorkOrderDate> query, DateTime date)
        {
            return query.Where(d =>
                (d.StartDate.Date >= date.Date && d.StartDate.Date <= date.Date.AddDays(7)) ||
                (d.EndDate.Date >= date.Date && d.EndDate.Date <= date.Date.AddDays(7))
            );
        }

        /// <summary>
        /// Same eight-day inclusive window as GetRentalsForDate, for invoice dates.
        /// </summary>
        public static IQueryable<InvoiceDate> GetInvoicesForDate(this IQueryable<InvoiceDate> query, DateTime date)
        {
            return query.Where(d =>
                (d.StartDate.Date >= date.Date && d.StartDate.Date <= date.Date.AddDays(7)) ||
                (d.EndDate.Date >= date.Date && d.EndDate.Date <= date.Date.AddDays(7))
            );
        }

        /// <summary>
        /// Returns details with every value null when there are no rules, without building an
        /// interpreter.
        /// </summary>
        public static PinDetailsDTO GetRentalPinDetails(Rental rental, Shipment shipment, List<DispatcherPinConfiguration> configs)
        {
            if (!configs.Any()) return new PinDetailsDTO();

            // Rule expressions can refer to the variables Rental and Shipment; names resolve
            // case-insensitively and members bind at run time.
            var interpreter = new Interpreter(InterpreterOptions.DefaultCaseInsensitive | InterpreterOptions.LateBindObject).SetVariable("Rental", rental).SetVariable("Shipment", shipment);

            // Every rule is evaluated after a leading '=' is stripped. Only rules yielding true
            // are kept, sorted by ascending Priority so lower numbers come first.
            configs = configs
                .Where(c =>
                {
                    return interpreter.Eval<bool>(c.Expression.TrimStart('='));
                })
                .OrderBy(c => c.Priority)
                .ToList();

            // Color, icon and opacity are each taken from the first matching rule that sets them,
            // so they may come from different rules. Example: with rule A (priority 1, icon only)
            // and rule B (priority 2, color and icon), color comes from B and icon from A.
            var colorConfig = configs.SkipWhile(c => string.IsNullOrEmpty(c?.ColorId)).Take(1).FirstOrDefault();
            var iconConfig = configs.SkipWhile(c => string.IsNullOrEmpty(c?.IconId)).Take(1).FirstOrDefault();
            // Opacity comes from the first matching rule that has a value; it stays null when no
            // matching rule sets one.
            var opacity = configs.SkipWhile(c => !c?.Opacity.HasValue ?? true).Take(1).FirstOrDefault()?.Opacity;

            // ColorPriority and IconPriority report the priority of the rule that supplied each
            // value.
            return new PinDetailsDTO()
            {
                Opacity = opacity,
                Color = colorConfig?.Color,
                ColorPriority = colorConfig?.Priority,
                Icon = iconConfig?.Icon,
                IconPriority = iconConfig?.Priority
            };
        }

        /// <summary>
        /// Same selection as GetRentalPinDetails, but expressions see the variables Invoice and
        /// Shipment.
        /// </summary>
        public static PinDetailsDTO GetInvoicePinDetails(Invoice invoice, Shipment shipment, List<DispatcherPinConfiguration> configs)
        {
            if (!configs.Any()) return new PinDetailsDTO();

            var interpreter = new Interpreter(InterpreterOptions.DefaultCaseInsensitive | InterpreterOptions.LateBindObject).SetVariable("Invoice", invoice).SetVariable("Shipment", shipment);

            configs = configs
                .Where(c =>
                {
                    return interpreter.Eval<bool>(c.Expression.TrimStart('='));
                })
                .OrderBy(c => c.Priority)
                .ToList();

            var colorConfig = configs.SkipWhile(c => string.IsNullOrEmpty(c?.ColorId)).Take(1).FirstOrDefault();
            var iconConfig = configs.SkipWhile(c => string.IsNullOrEmpty(c?.IconId)).Take(1).FirstOrDefault();
            var opacity = configs.SkipWhile(c => !c?.Opacity.HasValue ?? true).Take(1).FirstOrDefault()?.Opacity;

            return new PinDetailsDTO()
            {
                Opacity = opacity,
                Color = colorConfig?.Color,
                ColorPriority = colorConfig?.Priority,
                Icon = iconConfig?.Icon,
                IconPriority = iconConfig?.Priority
            };
        }

        /// <summary>
        /// Same selection as GetRentalPinDetails, but expressions see the variables WorkOrder and
        /// Shipment.
        /// </summary>
        public static PinDetailsDTO GetWorkOrderPinDetails(WorkOrder workOrder, Shipment shipment, List<DispatcherPinConfiguration> configs)
        {
            if (!configs.Any()) return new PinDetailsDTO();

            var interpreter = new Interpreter(InterpreterOptions.DefaultCaseInsensitive | InterpreterOptions.LateBindObject).SetVariable("WorkOrder", workOrder).SetVariable("Shipment", shipment);

            configs = configs
                .Where(c =>
                {
                    return interpreter.Eval<bool>(c.Expression.TrimStart('='));
                })
                .OrderBy(c => c.Priority)
                .ToList();

            var colorConfig = configs.SkipWhile(c => string.IsNullOrEmpty(c?.ColorId)).Take(1).FirstOrDefault();
            var iconConfig = configs.SkipWhile(c => string.IsNullOrEmpty(c?.IconId)).Take(1).FirstOrDefault();
            var opacity = configs.SkipWhile(c => !c?.Opacity.HasValue ?? true).Take(1).FirstOrDefault()?.Opacity;

            return new PinDetailsDTO()
            {
                Opacity = opacity,
                Color = colorConfig?.Color,
                ColorPriority = colorConfig?.Priority,
                Icon = iconConfig?.Icon,
                IconPriority = iconConfig?.Priority
            };
        }
    }
}
