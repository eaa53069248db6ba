/*
 * Serves the rental scheduler's JSON API: it lists rentals as calendar tasks, creates, moves and
 * deletes them, and answers the lookups the scheduler's pickers and tree view need. Most endpoints
 * query CompanyDbContext directly. Rental reads, status changes, detail lines, contracts and the
 * home address go through RentalsRepository and RentalsService instead. Dates come in two forms:
 * the Rental's DeliveryDate and PickupDate, and the separate RentalDate rows that SetDatesAsync
 * keeps in step with them. Scheduler tasks map Start to DeliveryDate and End to PickupDate in both
 * Create and Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers
{
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    public class SchedulerController : Controller
    {
        /// <summary>
        /// Responses that pass these settings keep their property names exactly as declared in C#,
        /// so the client reads names like RentalNo and HasChildren in that casing. Responses built
        /// with plain Json(...) use the application's default serializer settings instead.
        /// </summary>
        private JsonSerializerSettings JsonSettings { get; set; } = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver()
        };

        private readonly CompanyDbContext context;
        private readonly RentalItemLogsService logsService;
        private readonly RentalsRepository rentalsRepository;
        private readonly RentalsService rentalsService;
        private readonly RentalDetailDTOMapper detailMapper;

        public SchedulerController(CompanyDbContext context,
            RentalsRepository rentalsRepository, RentalsService rentalsService,
            RentalItemLogsService logsService,
            RentalDetailDTOMapper detailMapper)
        {
            this.context = context;
            this.logsService = logsService;
            this.rentalsRepository = rentalsRepository;
            this.rentalsService = rentalsService;
            this.detailMapper = detailMapper;
        }

        [HttpGet("kendoTasks")]
        public async Task<JsonResult> Read()
        {

            try
            {
                var kendoTasks = new List<KendoTask>();
                var kendoCategories = new List<KendoCategory>();

                // Loads every rental that the repository returns, together with its detail lines,
                // each line's item and the customer, so the loop below can read them without
                // further loads.
                var rentals = await rentalsRepository.Get(true)
                    .Include(r => r.Details).ThenInclude(d => d.Item)
                    .Include(r => r.Customer)
                    .ToListAsync();

                rentals.ForEach(
                    rental =>
                    {
                        // The lines are the rental's Details, each with its Item (description, stock code).
                        var details = rental.Details.Where(d => d.TaxMode != "X");
                        // A line counts as delivery when its item id starts with "DE" and its item
                        // description contains "Delivery". These lines are not filtered by
                        // TaxMode, so they are still counted in total unless they are marked "X".
                        var delivery = rental.Details
                            .Where(d => d.ItemId.StartsWith("DE") && d.Item?.Description != null && d.Item.Description.Contains("Delivery"));

                        var deliveryCost = delivery.Select(ii => ii.ExtendedPrice).Sum();
                        var total = details.Select(ii => ii.ExtendedPrice).Sum();
                        // The tooltip lists only non-"X" lines whose item has a stock code, one
                        // description per line.
                        var itemNames = rental.Details.Where(d => d.TaxMode != "X" && !string.IsNullOrEmpty(d.Item?.StockCode))
                            .Select(d => d.Item.Description);
                        var tooltipItems = string.Join("<br/>", itemNames);

                        var kendoTask = new KendoTask
                        {
                            Id = rental.Id,
                            RentalId = rental.Id,
                            RentalNo = rental.Number.ToString("0000") ?? "0000",
                            Title = string.Format($"{rental.Customer?.Name} {decimal.Divide(rental.Total, 100):C}"),
                            PickupDate = rental.PickupDate,
                            DeliveryDate = rental.DeliveryDate,
                            Items = tooltipItems,
                            Total = string.Format($"{total:C}"),
                            TotalDecimal = total,
                            DeliveryCost = string.Format($"{deliveryCost:C}"),
                            Status = rental.Status,
                            // A rental has no dispatch status, type or drivers: those fields stay empty.
                            CustomerId = rental.CustomerId,
                            FirstRental = context.Rentals.Where(r => r.CustomerId == rental.CustomerId)
                                .OrderBy(r => r.PickupDate)
                                .FirstOrDefault()?.Id == rental.Id
                        };

                        kendoTasks.Add(kendoTask);
                    });

                return Json(kendoTasks, JsonSettings);
            }

            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost("kendoTask")]
        public async Task<JsonResult> Create([FromBody]NewRental incoming)
        {

            // When no item id is sent, or the id matches no item, the new detail line is tied to
            // the rental group named by ParentId instead.
            Item item = null;
            if (!string.IsNullOrEmpty(incoming.ItemId))
            {
                item = await context.Item.Where(i => i.Id == incoming.ItemId).FirstOrDefaultAsync();
            }

            var group = new RentalGroup();
            if (item == null)
            {
                group = await context.RentalGroups.FirstOrDefaultAsync(g => g.Id == incoming.ParentId);
            }

            var newRental = new Rental()
            {
                Id = Guid.NewGuid().ToString(),
                Added = DateTime.Now,
                DeliveryDate = incoming.Start,
                PickupDate = incoming.End,
                CustomerId = incoming.CustomerId,
                Status = RentalStatus.VoucherQuote
            };

            // The ship-to contact is taken from the customer's rental with the earliest pickup
            // date, when that rental has one. Otherwise it falls back to the customer's
            // ShipToNameId, and blank becomes null.
            if (!string.IsNullOrEmpty(incoming.CustomerId))
            {
                var lastRental = await rentalsRepository.Get(true)
                    .Where(r => r.CustomerId == incoming.CustomerId)
                    .OrderBy(r => r.PickupDate)
                    .FirstOrDefaultAsync();

                var customer = await context.Customer.Where(c => c.Id == incoming.CustomerId).FirstOrDefaultAsync();

                if (lastRental != null && !string.IsNullOrWhiteSpace(lastRental.ShippingCustomerId))
                {
                    newRental.ShippingCustomerId = lastRental.ShippingCustomerId;
                }
                else
                {
                    newRental.ShippingCustomerId = !string.IsNullOrWhiteSpace(customer.ShipToNameId) ? customer.ShipToNameId : null;
                }
            }

            // The rental is saved before the detail call, which receives only the rental's id.
            // Every new rental starts in VoucherQuote status.
            context.Add(newRental);
            context.SaveChanges();

            // Adds one detail line, priced at the item's list price or at 0 when only a group was
            // chosen.
            await rentalsService.AddRentalDetailByIdAsync(newRental.Id, new RentalDetailDTO
            {
                ItemId = item?.Id,
                GroupId = group.Id,
                Price = item?.ListPrice ?? 0.00m
            });

            return Json(newRental);
        }

        [HttpPut("kendoTask")]
        public async Task<JsonResult> Update([FromBody]KendoTask task)
        {
            // When the id matches no rental, a new one is added with only its dates and no
            // customer or status. The response echoes the incoming task, not the stored rental.
            var rental = await context.Rentals.FirstOrDefaultAsync(r => r.Id == task.RentalId);
            if (rental != null)
            {
                rental.DeliveryDate = task.Start;
                rental.PickupDate = task.End;
                rental.DeliverBy = task.DeliverBy;
                context.Rentals.Update(rental);
            }
            else
            {
                context.Add(
                    new Rental
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        DeliveryDate = task.Start,
                        PickupDate = task.End,
                        DeliverBy = task.DeliverBy
                    }
                );
            }

            context.SaveChanges();

            return Json(new KendoTask[] { task }, JsonSettings);
        }

        [HttpDelete("kendoTask")]
        public async Task<IActionResult> Delete([FromBody]KendoTask task)
        {
            // An unknown id is not an error: the save then has nothing to write and the call still
            // returns 200.
            var rental = await context.Rentals.FirstOrDefaultAsync(f => f.Id == task.RentalId);

            if (rental != null)
            {
                context.Rentals.Remove(rental);
            }

            await context.SaveChangesAsync();

            return Ok();
        }

        [Route("{rentalId}/rental")]
        public async Task<RentalDTO> GetRentalByIdAsync(string rentalId)
        {
            // Reading a rental in VoucherQuote status moves it to QuoteSent, so this GET changes
            // data. The returned DTO carries the status that the service reports back.
            var rental = await rentalsService.GetByIdAsync(rentalId, true);

            if (rental.Status == RentalStatus.VoucherQuote)
            {
                rental.Status = await rentalsService.SetStatusAsync(rental.Id, RentalStatus.QuoteSent, null, null, false);
            }

            return rental;
        }

        [Route("RentalItemsGroups")]
        public async Task<ActionResult> GetGroups()
        {
            var returnJSON = new List<TreeViewRepsonse>();

            // Builds a flat list of tree nodes: group nodes have no ParentId, and item nodes point
            // at a group through ParentId.
            var groups = await context.RentalGroups.ToListAsync();
            var groupIds = groups.Select(g => g.Id);
            var items = await context.Item.Where(i => !String.IsNullOrWhiteSpace(i.StockCode)).ToListAsync();
            var logs = await logsService.GetLastLogsAsync();

            returnJSON.AddRange(
                items.SelectMany(
                    i =>
                    {
                        // StockCode holds a comma-separated list of group ids. For example, an
                        // item with "G1, G2" yields two nodes, with Ids item.Id+"G1" and
                        // item.Id+"G2", so the same item appears under both groups with distinct
                        // node ids. Codes that match no group produce no node.
                        return i.StockCode.Split(',')
                            .Select(c => c.Trim())
                            .Where(c => groupIds.Contains(c))
                            .Select(c => new TreeViewRepsonse
                            {
                                ParentId = c,
                                Id = i.Id + c,
                                ItemId = i.Id,
                                Name = i.Description,
                                Status = logs.FirstOrDefault(l => l.ItemId == i.Id)?.Status == null ? 0 : (int) logs.FirstOrDefault(l => l.ItemId == i.Id)?.Status,
                                HasChildren = false
                            }).ToList();
                    }
                ).ToList()
            );
            returnJSON.AddRange(
                groups.Select(g => new TreeViewRepsonse
                    {
                        Id = g.Id, 
                        Name = g.Name, 
                        HasChildren = items.Any(i => i.StockCode.Split(',').Select(c => c.Trim()).Contains(g.Id))
                    }
                )
            );

            return Json(returnJSON, JsonSettings);
        }

        [Route("groups")]
        public async Task<JsonResult> SearchGroups()
        {
            var result = await context.RentalGroups.Select(g => new {g.Id, g.Name}).ToListAsync();
            return Json(result);
        }

        [HttpGet("items/search/{query?}")]
        public async Task<IEnumerable<Item>> SearchAsync(string query)
        {
            // A blank query returns an empty list without touching the database.
            if (string.IsNullOrWhiteSpace(query))
            {
                return new List<Item>();
            }

            // Matches stocked items whose description contains the query, ignoring case.
            var items = await context.Item.Where(i => !string.IsNullOrEmpty(i.StockCode))
                .Where(i => i.Description.ToLower().Contains(query.ToLower()))
                .ToListAsync();

            return items;
        }

        [HttpGet("items")]
        public async Task<IEnumerable<RentalSelectItem>> ItemsAsync()
        {
            var items = await context.Item.Where(i => !string.IsNullOrEmpty(i.StockCode))
                .ToListAsync();

            return items.Select(i => new RentalSelectItem(i));
        }

        [HttpGet("deliveryitems")]
        public async Task<IEnumerable<RentalSelectItem>> DeliveryItemsAsync()
        {
            // Delivery items are those whose id starts with "DE" and whose sale GL account is
            // 6700.
            var items = await context.Item.Where(i => i.Id.StartsWith("DE") && i.SaleGlAccountId == 6700)
                .ToListAsync();

            return items.Select(i => new RentalSelectItem(i));
        }

        [HttpGet("customers/search")]
        public async Task<JsonResult> CustomerSearch()
        {
            // Reads the first filter value in the query-string layout a Kendo DataSource sends,
            // keyed "filter[filters][0][value]".
            string filter = Request.Query.ToList().Where(k => k.Key == "filter[filters][0][value]").FirstOrDefault().Value
                .FirstOrDefault();
            if (!string.IsNullOrEmpty(filter))
            {
                // Case-insensitive substring match on the customer name. Only id, name, street
                // address and alert are returned.
                var customers = await context.Customer.Where(c => c.Name.ToLower().Contains(filter.ToLower()))
                    .ToListAsync();
                return Json(customers.Select(s => new {s.Id, s.Name, s.StreetAddress, s.Alert}));
            }

            // With an empty filter, the response is the JSON string "(no text)" rather than an
            // empty array.
            return Json("(no text)");
        }

        [HttpGet("names/search")]
        public async Task<JsonResult> NameSearch()
        {
            string filter = Request.Query.ToList().Where(k => k.Key == "filter[filters][0][value]").FirstOrDefault().Value
                .FirstOrDefault();
            // Same filter key as CustomerSearch, but this searches contact names by FullName and
            // has no empty-filter branch.
            var customers = await context.Name.Where(c => c.FullName.ToLower().Contains(filter.ToLower()))
                .ToListAsync();
            return Json(customers.Select(s => new {s.Id, s.FullName, s.StreetAddress}));
        }

        [HttpGet("price/{rentalId}")]
        public async Task<JsonResult> GetPrice(string rentalId)
        {
            var rental = await rentalsRepository.GetByIdAsync(rentalId, true);

            // Returns Total as stored, without the division by 100 used in the scheduler task
            // titles.
            return Json(new {total = rental.Total});
        }

        [HttpGet("homeaddress")]
        public async Task<JsonResult> HomeAddress()
        {
            var address = await rentalsService.GetHomeAddress();
            return Json(address);
        }

        [HttpGet("contracts")]
        public async Task<JsonResult> GetContracts()
        {
            var contracts = await rentalsService.RentalContractsAsync();

            return Json(contracts);
        }

        [HttpGet("{rentalId}/contracts/{contractId}")]
        public async Task SetContract(string rentalId, string contractId)
        {
            await rentalsService.ChangeContractAsync(rentalId, contractId);
        }

        [HttpPost("{rentalId}/setDates")]
        public async Task SetDatesAsync(string rentalId, [FromBody] DateChange change)
        {
            var rental = await rentalsRepository.GetByIdAsync(rentalId, true);

            if (change != null)
            {
                // A DateTime that was left out of the JSON body keeps DateTime.MinValue, whose
                // year is 1. Only dates that were actually sent overwrite the rental's dates.
                if (change.Delivery.Year != 1)
                {
                    rental.DeliveryDate = change.Delivery;
                }

                if (change.Pickup.Year != 1)
                {
                    rental.PickupDate = change.Pickup;
                }

                if (change.DeliverBy.Year != 1)
                {
                    rental.DeliverBy = change.DeliverBy;
                }

                // This check runs after the assignment above, so DeliverBy is cleared whenever its
                // hour is 0. That covers an omitted value (MinValue, 00:00) as well as a sent time
                // such as 2020-05-01T00:30.
                if (change.DeliverBy.Hour == 0)
                {
                    rental.DeliverBy = null;
                }
            }

            await rentalsRepository.UpdateAsync(rental, true, false);

            // Keeps one "Pickup" and one "Delivery" RentalDate row for each rental, each spanning
            // a single instant with start equal to end. A missing row is created and an existing
            // row is overwritten from the rental's current dates.
            var rentalDates = await context.RentalDates.Where(d => d.RecordId == rentalId).ToListAsync();

            var pickupRecord = rentalDates.FirstOrDefault(p => p.Type == "Pickup");

            if (pickupRecord == null)
            {
                context.Add(
                    new RentalDate
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        EndDate = rental.PickupDate,
                        StartDate = rental.PickupDate,
                        Type = "Pickup",
                        RecordId = rental.Id
                    }
                );
            }
            else
            {
                pickupRecord.EndDate = rental.PickupDate;
                pickupRecord.StartDate = rental.PickupDate;
            }

            var deliveryRecord = rentalDates.FirstOrDefault(p => p.Type == "Delivery");
            if (deliveryRecord == null)
            {
                context.Add(
                    new RentalDate
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        EndDate = rental.DeliveryDate,
                        StartDate = rental.DeliveryDate,
                        Type = "Delivery",
                        RecordId = rental.Id
                    }
                );
            }
            else
            {
                deliveryRecord.EndDate = rental.DeliveryDate;
                deliveryRecord.StartDate = rental.DeliveryDate;
            }

            // Saves the RentalDate changes. The rental itself was already written through the
            // repository above.
            await context.SaveChangesAsync();
        }

        [HttpGet("{rentalId}/setrentalstate/{state}")]
        public async Task SetRentalStateAsync(string rentalId, RentalStatus state, bool text = false)
        {
            // The request and user are passed on to the service together with the text flag. The
            // state comes from the route and is bound to the RentalStatus enum.
            await rentalsService.SetStatusAsync(rentalId, state, Request, User, text);
        }
    }
}
