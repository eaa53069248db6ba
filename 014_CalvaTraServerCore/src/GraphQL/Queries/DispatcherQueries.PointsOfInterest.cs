/*
 * Builds dispatcher map pins for the signed-in user. It loads the pin configurations that user can
 * see, then runs up to three parallel queries for posted invoices, work orders that are ready to
 * invoice, and closed rentals whose pickup or delivery date falls in the range. Each record
 * becomes a one-entry address grouping with a randomly chosen pin colour, and all groupings are
 * gathered in a concurrent bag. After every query finishes, the entries are merged by street and
 * zip code, then merged again by coordinates rounded to four decimals. Each point takes the
 * colour, icon and opacity with the lowest priority number.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using HotChocolate;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Queries
{
    public partial class DispatcherQueries
    {
        /// <summary>
        /// The mode should be "pickups" or "deliveries". Any other value makes every query filter
        /// match nothing, so the result is empty. Both date bounds are inclusive.
        /// </summary>
        public async Task<IEnumerable<PointOfInterest>> GetPointsOfInterest(
            IDbContextFactory<CompanyDbContext> factory,
            string mode,
            DateTime startDate,
            DateTime endDate,
            bool includeInvoices,
            bool includeWorkOrders,
            bool includeRentals,
            [Service] UserManager<User> userManager,
            ClaimsPrincipal claimsPrincipal
            )
        {
            // The user's Id is used only to pick the pin configurations that belong to this user.
            var user = await userManager.GetUserAsync(claimsPrincipal);

            // Configurations with a null or empty UserId are shared, and the others belong to the
            // user. The lookup groups them by Type, so configs[type] returns every configuration
            // for "Pickup" or "Delivery". The three tasks only read it after this point.
            var configs = (await factory.CreateDbContext().DispatcherPinConfigurations
                    .Where(c => string.IsNullOrEmpty(c.UserId) || c.UserId == user.Id)
                    .Include(c => c.Color)
                    .Include(c => c.Icon)
                    .ToListAsync()
                ).ToLookup(c => c.Type);

            // One Random instance is shared by all tasks and used to pick a configuration for each
            // record.
            Random random = new();
            
            // Converts the mode into the configuration Type key. An unknown mode gives "", which
            // matches only configurations whose Type is empty.
            string type = mode switch
            {
                "pickups" => "Pickup",
                "deliveries" => "Delivery",
                _ => ""
            };

            // A ConcurrentBag is used because up to three tasks add to it at the same time. It
            // keeps no insertion order.
            var addresses = new ConcurrentBag<AddressGrouping>();

            List<Task> tasks = new();

            // Invoices qualify from Posted status upward. Pickups filter on ShippingDateTime and
            // deliveries on DeliveryDate. Each task makes its own DbContext because one context
            // cannot serve concurrent queries. The includes load the warehouse location and zip
            // code that are read below.
            if (includeInvoices)
            {
                tasks.Add(Task.Run(async () => {
                    (await factory.CreateDbContext().InvoiceHeaders
                        .Where(i => i.Status >= InvoiceStatus.Posted && ((mode == "pickups" && i.ShippingDateTime >= startDate && i.ShippingDateTime <= endDate) || (mode == "deliveries" && i.DeliveryDate >= startDate && i.DeliveryDate <= endDate)))
                        .Include(i => i.CustomerShipment).ThenInclude(c => c.WareHouse).ThenInclude(w => w.Location).ThenInclude(l => l.ZipCode)
                        .Include(i => i.HeaderExtras)
                        .ToListAsync())
                    .ForEach(i =>
                    {
                        DispatcherPinColor? color = null;
                        // The Contains check guarantees at least one configuration, so
                        // random.Next(count) returns 0..count-1 and Skip always leaves one. For
                        // example, with 3 configurations Next returns 2, and Skip(2) yields the
                        // third. The colour can still be null if that configuration has none.
                        if (configs.Contains(type))
                        {
                            color = configs[type]
                                       .Skip(random.Next(configs[type].Count()))
                                       .FirstOrDefault()?.Color;
                        }

                        // Every record becomes its own grouping with one shipment and one pin
                        // detail. Its Address tuple is the key for the first merge. All details
                        // get ColorPriority 100, so no source outranks another.
                        addresses.Add(new AddressGrouping
                        {
                            ZipCode = new ZipCode
                            {
                                Code = i.CustomerShipment.WareHouse.Location.ZipCode.Code,
                                City = i.CustomerShipment.WareHouse.Location.ZipCode.City,
                                StateName = i.CustomerShipment.WareHouse.Location.ZipCode.StateName
                            },
                            Latitude = i.CustomerShipment.WareHouse.Location.Latitude,
                            Longitude = i.CustomerShipment.WareHouse.Location.Longitude,
                            StreetAddress = i.CustomerShipment.WareHouse.Location.StreetAddress1,
                            Address = (Street: i.CustomerShipment.WareHouse.Location.StreetAddress1, ZipCode: i.CustomerShipment.WareHouse.Location.ZipCode),
                            TransactionShipments = new List<ITransactionShipment>() { i.CustomerShipment },
                            PinDetails = new List<PinDetailsDTO>
                            {
                                new PinDetailsDTO
                                {
                                    Color = color,
                                    ColorPriority = 100
                                }
                            }
                        });
                    });
                })); 
            }

            // Work orders qualify from ReadyToInvoice status upward. Pickups filter on
            // StartedOnDate and deliveries on CompletedOnDate. The work order itself is stored as
            // the transaction shipment.
            if (includeWorkOrders)
            {
                tasks.Add(Task.Run(async () => {
                    (await factory.CreateDbContext().WorkOrders
                        .Where(w => w.Status >= WorkOrderStatus.ReadyToInvoice && ((mode == "pickups" && w.StartedOnDate >= startDate && w.StartedOnDate <= endDate) || (mode == "deliveries" && w.CompletedOnDate >= startDate && w.CompletedOnDate <= endDate)))
                        .Include(i => i.WareHouse).ThenInclude(w => w.Location).ThenInclude(l => l.ZipCode)
                        .Include(i => i.WorkOrderExtras)
                        .ToListAsync())
                    .ForEach(w =>
                    {
                        DispatcherPinColor? color = null;
                        // Same random colour pick as for invoices.
                        if (configs.Contains(type))
                        {
                            color = configs[type]
                                       .Skip(random.Next(configs[type].Count()))
                                       .FirstOrDefault()?.Color;
                        }

                        addresses.Add(new AddressGrouping
                        {
                            ZipCode = new ZipCode
                            {
                                Code = w.WareHouse.Location.ZipCode.Code,
                                City = w.WareHouse.Location.ZipCode.City,
                                StateName = w.WareHouse.Location.ZipCode.StateName
                            },
                            Latitude = w.WareHouse.Location.Latitude,
                            Longitude = w.WareHouse.Location.Longitude,
                            StreetAddress = w.WareHouse.Location.StreetAddress1,
                            Address = (Street: w.WareHouse.Location.StreetAddress1, ZipCode: w.WareHouse.Location.ZipCode),
                            TransactionShipments = new List<ITransactionShipment>() { w },
                            PinDetails = new List<PinDetailsDTO>
                            {
                                new PinDetailsDTO
                                {
                                    Color = color,
                                    ColorPriority = 100
                                }
                            }
                        });
                    });
                }));
            }
            // Rentals qualify from Closed status upward. Their dates and warehouse come from
            // RentalTransactionShipment, which is also stored as the shipment.
            if (includeRentals)
            {
                tasks.Add(Task.Run(async () => { 
                    (await factory.CreateDbContext().Rentals
                        .Where(r => r.Status >= RentalStatus.Closed && ((mode == "pickups" && r.RentalTransactionShipment.ShippingDateTime >= startDate && r.RentalTransactionShipment.ShippingDateTime <= endDate) || (mode == "deliveries" && r.RentalTransactionShipment.DeliveryDate >= startDate && r.RentalTransactionShipment.DeliveryDate <= endDate)))
                        .Include(i => i.RentalTransactionShipment).ThenInclude(c => c.WareHouse).ThenInclude(w => w.Location).ThenInclude(l => l.ZipCode)
                        .Include(i => i.RentalExtras)
                        .ToListAsync())
                    .ForEach(r =>
                    {
                        DispatcherPinColor? color = null;
                        if (configs.Contains(type))
                        {
                            color = configs[type]
                                       .Skip(random.Next(configs[type].Count()))
                                       .FirstOrDefault()?.Color;
                        }

                        addresses.Add(new AddressGrouping
                        {
                            ZipCode = new ZipCode
                            {
                                Code = r.RentalTransactionShipment.WareHouse.Location.ZipCode.Code,
                                City = r.RentalTransactionShipment.WareHouse.Location.ZipCode.City,
                                StateName = r.RentalTransactionShipment.WareHouse.Location.ZipCode.StateName
                            },
                            Latitude = r.RentalTransactionShipment.WareHouse.Location.Latitude,
                            Longitude = r.RentalTransactionShipment.WareHouse.Location.Longitude,
                            StreetAddress = r.RentalTransactionShipment.WareHouse.Location.StreetAddress1,
                            Address = (Street: r.RentalTransactionShipment.WareHouse.Location.StreetAddress1, ZipCode: r.RentalTransactionShipment.WareHouse.Location.ZipCode),
                            TransactionShipments = new List<ITransactionShipment>() { r.RentalTransactionShipment },
                            PinDetails = new List<PinDetailsDTO>
                            {
                                new PinDetailsDTO
                                {
                                    Color =color,
                                    ColorPriority = 100
                                }
                            }
                        });
                    });
                }));
            }

            // All queries must finish before the bag is read. If any task throws, the exception
            // surfaces here and nothing is returned.
            await Task.WhenAll(tasks);

            // The first merge groups entries by the (street, zip code) tuple. The zip code in the
            // key is the loaded entity, not the copied ZipCode object.
            return addresses.ToList().GroupBy(a => a.Address)
                .Select(g =>
                {
                    // A GroupBy group is never empty, so the first member's coordinates are used.
                    // Coordinates of the other members at the same address are ignored.
                    double latitude = g.FirstOrDefault()?.Latitude ?? 0d,
                        longitude = g.FirstOrDefault()?.Longitude ?? 0d;

                    List<ITransactionShipment> transactionShipments = new();
                    List<PinDetailsDTO> pinDetails = new();
                    // Concatenates the shipments and pin details of every record at this address
                    // into one list each.
                    g.ToList().ForEach(a =>
                    {
                        transactionShipments.AddRange(a.TransactionShipments);
                        pinDetails.AddRange(a.PinDetails);
                    });

                    return new PointOfInterestAddress
                    {
                        Latitude = latitude,
                        Longitude = longitude,
                        StreetAddress = g.Key.Street,
                        ZipCode = g.Key.ZipCode,
                        TransactionShipments = transactionShipments,
                        PinDetails = pinDetails
                    };
                })
                .GroupBy(a => new { Latitude = Math.Round(a.Latitude, 4), Longitude = Math.Round(a.Longitude, 4) })
                .Select(g =>
                {
                    // The second merge joins addresses whose coordinates match after Math.Round to
                    // four decimals, which uses banker's rounding by default. For example,
                    // 40.71284 and 40.71276 both become 40.7128 and share one pin.
                    var addresses = g.ToList();

                    var details = addresses
                        .SelectMany(a => a.PinDetails);

                    // The lowest ColorPriority among non-null colours wins. Every detail here has
                    // priority 100 and OrderBy is stable, so the first in enumeration order wins.
                    // That order depends on the bag and task timing, so it is not fixed.
                    string? colour = details
                        .Where(p => p.Color is not null)
                        .OrderBy(p => p.ColorPriority)
                        .FirstOrDefault()?.Color.Color;

                    // This method sets only Color and ColorPriority on the details it creates, so
                    // any icon comes from PinDetailsDTO's own initial values.
                    string? icon = details
                        .Where(p => p.Icon is not null)
                        .OrderBy(p => p.IconPriority)
                        .FirstOrDefault()?.Icon.Icon;

                    // Opacity follows the same rule: the lowest OpacityPriority among details with
                    // a value, else null.
                    decimal? opacity = details
                        .Where(p => p.Opacity.HasValue)
                        .OrderBy(p => p.OpacityPriority)
                        .FirstOrDefault()?.Opacity;

                    // The point carries the rounded coordinates, not the original ones. The query
                    // is deferred, so this projection runs only when the caller enumerates the
                    // result.
                    return new PointOfInterest
                    {
                        Latitude = g.Key.Latitude,
                        Longitude = g.Key.Longitude,
                        Addresses = addresses,
                        PinColor = colour,
                        PinIcon = icon,
                        PinOpacity = opacity
                    };
                });
        }
    }
}
