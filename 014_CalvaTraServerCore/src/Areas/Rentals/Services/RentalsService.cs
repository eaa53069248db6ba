/*
 * Manages rental agreements and their line items through the EF Core repositories. It adds and
 * edits item lines, changes the customer, job site, contract, pickup mode, status and notes, and
 * builds delivery, pickup and yard task lists. Most methods that change lines, the customer or the
 * job site finish by calling ChangeTaxCodeAsync, which rebuilds the generated tax lines (TaxMode
 * "X") from the rental's current details and surcharges. Some methods detach entities after
 * saving, so the tax step reads the rental again from the database instead of using the stale
 * tracked copy. Tax lines are left out of item summaries and are sorted last in line listings.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.SMS.Services;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Humanizer;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Services
{
    public class RentalsService
    {
        private readonly RentalsRepository repository;
        private readonly RentalItemsRepository itemsRepository;
        /// <summary>
        /// mapper converts Rental entities to and from RentalDTO. detailMapper does the same for
        /// lines, and its two-argument form copies a DTO onto an entity that already exists.
        /// </summary>
        private readonly RentalDTOMapper mapper;
        private readonly RentalDetailDTOMapper detailMapper;
        private readonly RentalContractsRepository contractsRepository;
        private readonly RentalItemLogsRepository logsRepository;
        private readonly SMSService smsService;

        public RentalsService(RentalsRepository repository, RentalDTOMapper mapper, RentalItemsRepository itemsRepository, RentalDetailDTOMapper detailMapper, RentalContractsRepository contractsRepository, RentalItemLogsRepository logsRepository, SMSService smsService)
        {
            this.repository = repository;
            this.itemsRepository = itemsRepository;
            this.mapper = mapper;
            this.detailMapper = detailMapper;
            this.contractsRepository = contractsRepository;
            this.logsRepository = logsRepository;
            this.smsService = smsService;
        }

        /// <summary>
        /// Fills in pricing and tax mode from the catalogue item, stores the line, then
        /// recalculates tax so the new line is counted in the tax base. The returned DTO is mapped
        /// from the stored entity.
        /// </summary>
        public async Task<RentalDetailDTO> AddRentalDetailByIdAsync(string rentalId, RentalDetailDTO detail)
        {
            detail.RentalId = rentalId;
            // A zero quantity is treated as one, so the extended price is not zero for a line
            // entered without a quantity.
            if (detail.Quantity == 0)
            {
                detail.Quantity = 1;
            }

            var item = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == detail.ItemId);
            if (item != null)
            {
                // Extended price is quantity times unit price, for example 3 × 25.00 = 75.00. If
                // the item is not found, this block is skipped and the line is stored with the
                // caller's own values, unchanged.
                detail.ExtendedPrice = detail.Quantity * detail.Price;
                detail.GroupId = item.StockCode;
                detail.TaxMode = item.Taxable;
                // A blank Spare10 means no overage charge. decimal.Parse throws FormatException on
                // any other text that is not a number.
                detail.OverageCharge = decimal.Parse(string.IsNullOrEmpty(item.Spare10) ? "0.0" : item.Spare10);
                // An item marked "*" with an AutoOrderItemId pulls in a companion line for that
                // other item: quantity 1 at its list price. The companion line is added to the
                // context next to the main line.
                if (item.CoreChargeRevision == "*" && !string.IsNullOrEmpty(item.AutoOrderItemId))
                {
                    var newItem = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == item.AutoOrderItemId);
                    await itemsRepository.context.RentalDetails.AddAsync(new RentalDetail
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        ItemId = item.AutoOrderItemId,
                        RentalId = rentalId,
                        ListPrice = newItem.ListPrice,
                        Price = newItem.ListPrice,
                        Quantity = 1,
                        ExtendedPrice = newItem.ListPrice * 1
                    });
                }
            }

            var rentalDetail = await itemsRepository.AddAsync(detailMapper.Map(detail));
            await ChangeTaxCodeAsync(rentalId);
            return detailMapper.Map(rentalDetail);
        }

        /// <summary>
        /// Adds a signature record to the rental. The record copies the contract's current
        /// HtmlLayout, so the signature keeps the layout as it was at signing even if the contract
        /// is edited later.
        /// </summary>
        public async Task AddSignatureAsync(string rentalId, string signature)
        {
            var rental = await repository.context.Rentals
                    .Include(r => r.Contract)
                    .Include(r => r.ContractSignatures)
                .FirstOrDefaultAsync(r => r.Id == rentalId);

            // The signatures collection is created here when it comes back null, before the new
            // entry is added.
            if (rental.ContractSignatures == null)
            {
                rental.ContractSignatures = new List<RentalContractSignature>();
            }
            rental.ContractSignatures.Add(new RentalContractSignature
            {
                Id = Guid.NewGuid().ToString(),
                Added = DateTime.Now,
                HtmlLayout = rental.Contract?.HtmlLayout,
                Signature = signature
            });

            await contractsRepository.context.SaveChangesAsync();
        }

        /// <summary>
        /// Only the contract id changes. No tax recalculation follows, because the contract does
        /// not affect tax lines.
        /// </summary>
        public async Task ChangeContractAsync(string rentalId, string contractId)
        {
            var rental = await repository.GetByIdAsync(rentalId);

            rental.ContractId = contractId;

            await repository.context.SaveChangesAsync();
        }

        /// <summary>
        /// Sets the billing customer and returns that customer's billing address. The tax code can
        /// fall back to the customer's TaxStatus, so tax is recalculated after the change.
        /// </summary>
        public async Task<KendoAddressResult> ChangeCustomerAsync(string rentalId, string customerId)
        {
            var rental = await repository.Get().FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.CustomerId = customerId;

            await repository.SaveChangesAsync();
            // Detaching lets ChangeTaxCodeAsync load the rental again with the new Customer
            // navigation, instead of reusing this tracked instance.
            repository.context.Entry(rental).State = EntityState.Detached;

            await ChangeTaxCodeAsync(rentalId);

            var address = await GetAddressByRentalIdAsync(rentalId, CustomerAddressType.Billing);

            return address;
        }

        /// <summary>
        /// Updates the rental days and returns the tracked entity. Tax lines are not touched.
        /// </summary>
        public async Task<Rental> ChangeDaysAsync(string rentalId, int days)
        {
            var rental = await repository.Get().FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.Days = days;

            await repository.context.SaveChangesAsync();

            return rental;
        }

        /// <summary>
        /// Updates the allowed hours in the same way as ChangeDaysAsync. No tax recalculation
        /// follows.
        /// </summary>
        public async Task<Rental> ChangeHoursAsync(string rentalId, int hours)
        {
            var rental = await repository.Get().FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.HoursAllowed = hours;

            await repository.context.SaveChangesAsync();

            return rental;
        }

        /// <summary>
        /// Sets ShippingCustomerId (the job site) and keeps the delivery line in step with it. Then
        /// it recalculates tax and returns the job-site address.
        /// </summary>
        public async Task<KendoAddressResult> ChangeNameAsync(string rentalId, string customerId)
        {
            var rental = await repository.Get().Include(d => d.Details).FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.ShippingCustomerId = customerId;

            // Any detail whose ItemId starts with "DE" counts as the existing delivery line. Only
            // the first such line is found, and it is the only one removed below.
            var itemDropOff = rental.Details.FirstOrDefault(d => !string.IsNullOrEmpty(d.ItemId) && d.ItemId.StartsWith("DE"));

            // On a delivered rental with a job site and no delivery line yet, the fixed delivery item
            // is added at its list price. If that item does not exist, nothing is added.
            if (!rental.IsCustomerPickup && !string.IsNullOrEmpty(rental.ShippingCustomerId) && itemDropOff == null)
            {
                var deliveryItem = await repository.context.Item.Where(i => i.Id == "DE5-10").FirstOrDefaultAsync();

                if (deliveryItem != null)
                {
                    repository.context.Add(new RentalDetail
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        ItemId = deliveryItem.Id,
                        Quantity = 1,
                        Price = deliveryItem.ListPrice,
                        ExtendedPrice = deliveryItem.ListPrice,
                        RentalId = rental.Id,
                        ItemGroup = ""
                    });
                }
            }
            else if (string.IsNullOrEmpty(rental.ShippingCustomerId) || rental.IsCustomerPickup)
            {
                // A customer pickup, or a rental with no job site, has its delivery line removed
                // if it has one.
                if (itemDropOff != null)
                {
                    repository.context.Remove(itemDropOff);
                }
            }

            await repository.SaveChangesAsync();
            // The rental and every loaded detail are detached, so the tax step reloads them with
            // the delivery line just added or removed.
            repository.context.Entry(rental).State = EntityState.Detached;
            foreach (var detail in rental.Details)
            {
                repository.context.Entry(detail).State = EntityState.Detached;
            }

            await ChangeTaxCodeAsync(rentalId);

            var address = await GetAddressByRentalIdAsync(rentalId, CustomerAddressType.Jobsite);

            return address;
        }

        /// <summary>
        /// Picks the tax code and rebuilds the tax lines. For a customer pickup a fixed code is
        /// used; otherwise the job site's Spare1 is used. A blank result falls back to the
        /// customer's TaxStatus. The code is the id of a catalogue item that carries the rate.
        /// </summary>
        public async Task ChangeTaxCodeAsync(string rentalId)
        {
            var rental = await repository.GetByIdAsync(rentalId);
            if (rental.IsCustomerPickup)
            {
                rental.TaxCode = ".WABWIK";
            }
            else
            {
                rental.TaxCode = rental.ShippingCustomer?.Spare1;
            }

            if (string.IsNullOrWhiteSpace(rental.TaxCode))
            {
                rental.TaxCode = rental.Customer?.TaxStatus;
            }

            var taxItem = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == rental.TaxCode);

            // Old tax lines are removed first, so repeated calls do not stack tax lines. The new
            // tax line is added after the sums, so it never counts in its own base. If no tax item
            // is found, the old lines are still removed and no new line is added.
            rental.Details.RemoveAll(s => s.TaxMode == "X");
            rental.Surcharges.RemoveAll(s => s.TaxMode == "X");

            if (taxItem != null)
            {
                decimal percent = 0;
                // A nonzero ListPrice is the percentage. Otherwise the Unit text is parsed without
                // its trailing '%', so a Unit of "8.5%" gives 8.5.
                if (taxItem.ListPrice != 0)
                {
                    percent = taxItem.ListPrice;
                }
                else
                    percent = decimal.Parse(taxItem.Unit.TrimEnd('%'));

                // Lines with TaxMode "E" are left out of the base. Example: taxable lines summing
                // 200.00 at 8.5 give 200.00 × 8.5 × 0.01 = 17.00.
                var taxableDetails = rental.Details.Where(d => d.TaxMode != "E").Sum(m => m.ExtendedPrice);
                var taxTotal = taxableDetails * percent * .01m;

                rental.Details.Add(new RentalDetail
                {
                    Id = Guid.NewGuid().ToString(),
                    RentalId = rental.Id,
                    ItemId = rental.TaxCode,
                    Price = taxTotal,
                    ExtendedPrice = taxTotal,
                    ListPrice = taxableDetails,
                    TaxMode = "X",
                    ItemGroup = "",
                    Quantity = 1
                });

                var taxableSurcharges = rental.Surcharges.Where(d => d.TaxMode != "E").Sum(m => m.ExtendedPrice);
                var taxTotalSurcharge = taxableSurcharges * percent * .01m;

                // Surcharge tax is added only when non-tax surcharges remain. A rental with no
                // surcharges gets no zero-value surcharge tax line.
                if (rental.Surcharges.Count > 0)
                {
                    rental.Surcharges.Add(new RentalSurcharge
                    {
                        Id = Guid.NewGuid().ToString(),
                        RentalId = rental.Id,
                        ItemId = rental.TaxCode,
                        Price = taxTotalSurcharge,
                        ExtendedPrice = taxTotalSurcharge,
                        ListPrice = taxableSurcharges,
                        TaxMode = "X",
                        Quantity = 1
                    });
                }
            }

            await repository.SaveChangesAsync();
        }

        /// <summary>
        /// Returns every contract as id, name and notes only, so contract bodies are not loaded.
        /// </summary>
        public async Task<List<RentalContractDto>> RentalContractsAsync()
        {
            var contracts = await contractsRepository.Get().Select(c => new RentalContractDto
            {
                Id = c.Id,
                Name = c.Name,
                Notes = c.Notes
            }).ToListAsync();

            return contracts;
        }

        /// <summary>
        /// itemId is matched against the detail's own Id, not its catalogue ItemId. All item logs
        /// on this rental for the same catalogue ItemId are removed together with the line, so logs
        /// shared with another line of the same item also go.
        /// </summary>
        public async Task<RentalDTO> DeleteByItemAsync(string rentalId, string itemId)
        {
            var rental = await repository.GetByIdAsync(rentalId);
            var rentalDetail = await repository.context.RentalDetails
                .Where(d => d.RentalId == rentalId).FirstOrDefaultAsync(r => r.Id == itemId);

            var logs = await repository.context.RentalItemLogs.Where(l => l.RentalId == rental.Id && l.ItemId == rentalDetail.ItemId).ToListAsync();
            if (logs.Count > 0)
            {
                repository.context.RentalItemLogs.RemoveRange(logs);
            }
            repository.context.Remove(rentalDetail);

            await repository.context.SaveChangesAsync();

            // Tax is recalculated after the removal is saved, so the deleted line's amount leaves
            // the base. The rental is then reloaded for the result.
            await ChangeTaxCodeAsync(rental.Id);

            return mapper.Map(await repository.GetByIdAsync(rentalId));
        }

        /// <summary>
        /// Builds the business's own address from the first SystemSetup row whose Id starts with
        /// "#". State and town come from the matching ZipCode row.
        /// </summary>
        public async Task<KendoAddressResult> GetHomeAddress()
        {
            var address = await repository.context.SystemSetup.FirstOrDefaultAsync(s => s.Id.StartsWith("#"));
            var zip = await repository.context.ZipCode.FirstOrDefaultAsync(z => z.Id == address.ZipCodeId);

            return new KendoAddressResult { Line1 = address.StreetAddress, PostalCode = address.ZipCodeId, State = zip.State, Town = zip.City };
        }

        /// <summary>
        /// track is passed through to the repository and controls whether the loaded entity stays
        /// attached to the context.
        /// </summary>
        public async Task<RentalDTO> GetByIdAsync(string id, bool track = true)
        {
            var rental = mapper.Map(await repository.GetByIdAsync(id, track));

            return rental;
        }


        /// <summary>
        /// Looks up only the id for the given rental number. An unknown number gives a null id,
        /// which raises ArgumentException instead of returning null.
        /// </summary>
        public async Task<RentalDTO> GetByNumberAsync(long number)
        {
            var id = await repository.context.Rentals.Where(r => r.Number == number).Select(r => r.Id).FirstOrDefaultAsync();
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException($"Rental number {number} does not exist!");
            }
            return await GetByIdAsync(id);
        }

        /// <summary>
        /// Billing returns the customer's address and phones. Any other type returns the job-site
        /// (ShippingCustomer) address, with the job-site name as FullName and no phones. When the
        /// chosen party is absent, an empty result is returned.
        /// </summary>
        public async Task<KendoAddressResult> GetAddressByRentalIdAsync(string rentalId, CustomerAddressType type)
        {
            var rental = await repository.GetByIdAsync(rentalId, false);
            if (type == CustomerAddressType.Billing)
            {
                if (rental.Customer != null)
                {
                    var zip = await repository.context.ZipCode.FirstOrDefaultAsync(c => c.Id == rental.Customer.ZipCodeId);

                    // The town is lower-cased and then title-cased, so "SPRINGFIELD" becomes
                    // "Springfield". A postal code with no ZipCode row gives an empty state and
                    // town.
                    return new KendoAddressResult { Line1 = rental?.Customer?.StreetAddress, PostalCode = rental?.Customer.ZipCodeId, State = zip != null ? zip.State : "", Town = zip != null ? zip.City.Transform(To.LowerCase, To.TitleCase) : "", Name = rental?.Customer?.Name, CustomerCode = rental?.CustomerId, Phone1 = rental?.Customer.HomePhone, Phone2 = rental?.Customer.OfficePhone };
                }
                else
                {
                    return new KendoAddressResult { };
                }
            }
            else
            {
                if (rental.ShippingCustomer != null)
                {
                    var zip = await repository.context.ZipCode.FirstOrDefaultAsync(c => c.Id == rental.ShippingCustomer.ZipCodeId);

                    return new KendoAddressResult
                    {
                        Line1 = rental?.ShippingCustomer?.StreetAddress,
                        PostalCode = rental?.ShippingCustomer.ZipCodeId,
                        State = zip != null ? zip.State : "",
                        Town = zip != null ? zip.City.Transform(To.LowerCase, To.TitleCase) : "",
                        Name = rental?.ShippingCustomer?.FullName,
                        CustomerCode = rental.ShippingCustomerId
                    };
                }
                else
                {
                    return new KendoAddressResult { };
                }
            }
        }

        /// <summary>
        /// Builds task rows for delivered rentals that have a job site. Each row carries a
        /// comma-joined list of the descriptions of non-tax lines whose item has a stock code. A
        /// missing DeliverBy becomes DateTime's default, which is midnight.
        /// </summary>
        internal async Task<List<TaskViewListItem>> GetTaskViewListItemsAsync()
        {
            var items = await (from rental in repository.Get()
                               .Include(r => r.Customer)
                               .Include(r => r.Details).ThenInclude(d => d.Item)
                               .Include(c => c.ShippingCustomer)
                               .Where(r => !r.IsCustomerPickup)
                               .Where(r => !string.IsNullOrEmpty(r.ShippingCustomerId))
                               select new TaskViewListItem
                               {
                                   Address = !string.IsNullOrEmpty(rental.ShippingCustomerId) ? rental.ShippingCustomer.StreetAddress : rental.Customer.StreetAddress,
                                   PostalCode = !string.IsNullOrEmpty(rental.ShippingCustomerId) ? rental.ShippingCustomer.ZipCodeId : rental.Customer.ZipCodeId,
                                   CustomerName = rental.Customer != null ? rental.Customer.Name : "",
                                   Delivery = rental.DeliveryDate,
                                   Pickup = rental.PickupDate,
                                   ItemsSummary = string.Join(',', rental.Details.Where(d => d.Item != null && d.TaxMode != "X" && !string.IsNullOrEmpty(d.Item.StockCode)).Select(d => d.Item.Description)),
                                   Number = rental.Number,
                                   Status = (int)rental.Status,
                                   RentalId = rental.Id,
                                   DeliveryNotes = rental.DeliveryNotes,
                                   PickupNotes = rental.PickupNotes,
                                   DeliverBy = rental.DeliverBy ?? new DateTime(),
                                   Notes = rental.Notes,
                                   Phone1 = !string.IsNullOrEmpty(rental.ShippingCustomerId) ? rental.ShippingCustomer.Phone : rental.Customer.HomePhone,
                                   Phone2 = !string.IsNullOrEmpty(rental.CustomerId) ? rental.Customer.OfficePhone : null
                               })
                           .ToListAsync();

            // City and state are filled from one query over the distinct postal codes, instead of
            // one lookup per row. Codes with no match leave City and State null.
            var ids = items.Select(i => i.PostalCode).Distinct().ToList();

            var zips = await repository.context.ZipCode.Where(z => ids.Contains(z.Id)).ToListAsync();

            foreach (var item in items)
            {
                var zip = zips.FirstOrDefault(c => c.Id == item.PostalCode);
                item.City = zip?.City;
                item.State = zip?.State;
            }

            return items;
        }

        /// <summary>
        /// Pickup list: rentals that are written out or active. Rows whose status value is 5 come
        /// first, and the rest follow in pickup date order.
        /// </summary>
        public async Task<List<TaskViewListItem>> GetPickupsAsync()
        {
            var items = await GetTaskViewListItemsAsync();

            return items.Where(i => i.Status == (int)RentalStatus.WrittenOut || i.Status == (int)RentalStatus.Active).OrderByDescending(i => i.Status == 5).ThenBy(i => i.Pickup.Date).ToList();
        }

        /// <summary>
        /// Delivery list: reserved rentals in delivery date order, then by deliver-by time of day.
        /// Rows without a deliver-by time carry 00:00, so they come first within their day.
        /// </summary>
        public async Task<List<TaskViewListItem>> GetDeliveriesAsync()
        {
            var items = await GetTaskViewListItemsAsync();

            return items.Where(i => i.Status == (int)RentalStatus.Reserved).OrderBy(i => i.Delivery.Date).ThenBy(i => i.DeliverBy.Hour).ThenBy(i => i.DeliverBy.Minute).ToList();
        }

        /// <summary>
        /// Same rows as GetTaskViewListItemsAsync, but for customer pickups handled in the yard.
        /// DeliverBy is not set here. City and state are filled the same way, by one batched
        /// ZipCode query.
        /// </summary>
        public async Task<List<TaskViewListItem>> GetYardTaskViewListItemsAsync()
        {
            var items = await (from rental in repository.Get()
                               .Include(r => r.Customer)
                               .Include(r => r.Details).ThenInclude(d => d.Item)
                               .Include(c => c.ShippingCustomer)
                               .Where(r => r.IsCustomerPickup)
                               select new TaskViewListItem
                               {
                                   Address = !string.IsNullOrEmpty(rental.ShippingCustomerId) ? rental.ShippingCustomer.StreetAddress : rental.Customer.StreetAddress,
                                   PostalCode = !string.IsNullOrEmpty(rental.ShippingCustomerId) ? rental.ShippingCustomer.ZipCodeId : rental.Customer.ZipCodeId,
                                   CustomerName = rental.Customer != null ? rental.Customer.Name : "",
                                   Delivery = rental.DeliveryDate,
                                   Pickup = rental.PickupDate,
                                   ItemsSummary = string.Join(',', rental.Details.Where(d => d.Item != null && d.TaxMode != "X" && !string.IsNullOrEmpty(d.Item.StockCode)).Select(d => d.Item.Description)),
                                   Number = rental.Number,
                                   Status = (int)rental.Status,
                                   RentalId = rental.Id,
                                   DeliveryNotes = rental.DeliveryNotes,
                                   PickupNotes = rental.PickupNotes,
                                   Notes = rental.Notes,
                                   Phone1 = !string.IsNullOrEmpty(rental.ShippingCustomerId) ? rental.ShippingCustomer.Phone : rental.Customer.HomePhone,
                                   Phone2 = !string.IsNullOrEmpty(rental.CustomerId) ? rental.Customer.OfficePhone : null
                               })
                           .ToListAsync();

            var ids = items.Select(i => i.PostalCode).Distinct().ToList();

            var zips = await repository.context.ZipCode.Where(z => ids.Contains(z.Id)).ToListAsync();

            foreach (var item in items)
            {
                var zip = zips.FirstOrDefault(c => c.Id == item.PostalCode);
                item.City = zip?.City;
                item.State = zip?.State;
            }

            return items;
        }

        public async Task<List<RentalDTO>> ListAsync()
        {
            // Loads every rental with its details and maps each one to a DTO.
            var rentals = await repository.Get().Include(r => r.Details).Select(r => mapper.Map(r)).ToListAsync();

            return rentals;
        }

        /// <summary>
        /// Lists a rental's lines with item data. Ordinary lines come first, delivery lines (a "DE"
        /// id and a description containing "Delivery") come next, and tax lines come last. Within
        /// each group the highest extended price comes first, so 120.00 comes before 40.00.
        /// </summary>
        public async Task<List<RentalDetailDTO>> RentalDetailsAsync(string rentalId)
        {
            var items = await itemsRepository.Get().Where(d => d.RentalId == rentalId).Include(d => d.Item).ToListAsync();

            return items.Select(i => detailMapper.Map(i)).OrderBy(i => i.TaxMode == "X").ThenBy(i => i.ItemId.StartsWith("DE") && i.ItemDescription != null && i.ItemDescription.Contains("Delivery")).ThenByDescending(i => i.ExtendedPrice).ToList();
        }

        /// <summary>
        /// Sets the status and, when it becomes Active and text is true, texts the customer's
        /// office phone a link to review and sign the contract. request and claims are used only
        /// for that message, so callers that pass text must supply them.
        /// </summary>
        public async Task<RentalStatus> SetStatusAsync(string rentalId, RentalStatus status, HttpRequest request = null, ClaimsPrincipal claims = null, bool text = false)
        {
            var rental = await repository.Get().Where(r => r.Id == rentalId).Include(r => r.Details).Include(r => r.Customer).Include(r => r.Logs).FirstOrDefaultAsync();
            rental.Status = status;

            if ((rental.Status == RentalStatus.Active && rental.Customer != null && !string.IsNullOrEmpty(rental.Customer.OfficePhone)) && text)
            {
                await smsService.SendMessageAsync(
                claims.Identity.Name,
                request.GetCompanyId(),
                rental.Customer.Name,
                rental.Customer.OfficePhone.Replace(")", "").Replace("(", "").Replace("-", ""),
                "A message from Summit Rental Co: Your equipment has been delivered. The contract and signature (if applicable) can be reviewed here: https://portal.example/rentals/guest/customersign/" + rental.Id + "?companyId=" + request.GetCompanyId() + " Thank-you for your business!", "customer", rental.Customer.Id);
            }


            // Keeps only the most recent log per catalogue item by Added time. Active marks those
            // logs Warning, CheckedIn marks them Good, and other statuses leave them unchanged.
            var list = rental.Logs.GroupBy(l => l.ItemId).Select(g => g.OrderByDescending(l => l.Added).FirstOrDefault());

            foreach (var log in list)
            {
                if (status == RentalStatus.Active)
                {
                    log.Status = RentalServiceStatus.Warning;

                }
                else if (status == RentalStatus.CheckedIn)
                {
                    log.Status = RentalServiceStatus.Good;
                }
            }

            await repository.SaveChangesAsync();

            return rental.Status.Value;
        }

        /// <summary>
        /// Saves the DTO through the repository. With detach set, the saved entity is released from
        /// the context, so a later load of the same rental is not served the tracked copy.
        /// </summary>
        public async Task<RentalDTO> UpdateAsync(RentalDTO rental, bool detach = false)
        {
            var update = await repository.UpdateAsync(mapper.Map(rental));
            if (detach)
            {
                repository.context.Entry(update).State = EntityState.Detached;
            }

            return mapper.Map(update);
        }

        /// <summary>
        /// Copies the DTO onto the stored line, adds a companion line when the chosen item is
        /// marked "*" with an AutoOrderItemId, saves, and recalculates tax. The returned
        /// description comes from the catalogue item that was looked up.
        /// </summary>
        public async Task<RentalDetailDTO> UpdateDetailAsync(RentalDetailDTO detail)
        {
            var rental = await repository.GetByIdAsync(detail.RentalId);

            var newItem = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == detail.ItemId);

            var existing = await itemsRepository.Get().FirstOrDefaultAsync(d => d.Id == detail.Id);
            detailMapper.Map(detail, existing);
            // The companion line is added on every update of a line whose item carries this
            // marking, as in AddRentalDetailByIdAsync.
            if (newItem.CoreChargeRevision == "*" && !string.IsNullOrEmpty(newItem.AutoOrderItemId))
            {
                var addItem = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == newItem.AutoOrderItemId);
                await itemsRepository.context.RentalDetails.AddAsync(new RentalDetail
                {
                    Id = Guid.NewGuid().ToString(),
                    Added = DateTime.Now,
                    ItemId = newItem.AutoOrderItemId,
                    RentalId = rental.Id,
                    ListPrice = addItem.ListPrice,
                    Price = addItem.ListPrice,
                    Quantity = 1,
                    ExtendedPrice = addItem.ListPrice * 1
                });
            }

            var update = detailMapper.Map(await itemsRepository.UpdateAsync(existing));
            update.ItemDescription = newItem.Description;

            // Tax is recalculated after the line update, so a price or quantity change reaches the
            // tax line.
            await ChangeTaxCodeAsync(rental.Id);
            await logsRepository.SaveChangesAsync();

            return update;
        }

        /// <summary>
        /// Writes the notes to the delivery, pickup or general notes field, chosen by the note
        /// type. Any other type changes nothing, but the save still runs and the rental is
        /// returned.
        /// </summary>
        public async Task<RentalDTO> UpdateNotes(string rentalId, NoteTypes driver, string notes)
        {
            var agreement = await repository.GetByIdAsync(rentalId);
            if (driver == NoteTypes.Delivery)
            {
                agreement.DeliveryNotes = notes;
            }
            else if (driver == NoteTypes.Pickup)
            {
                agreement.PickupNotes = notes;
            }
            else if (driver == NoteTypes.General)
            {
                agreement.Notes = notes;
            }
            await repository.SaveChangesAsync();

            return mapper.Map(agreement);
        }

        /// <summary>
        /// Flipping pickup mode changes which tax code applies, so tax is recalculated. The
        /// delivery line is not added or removed here; that happens only in ChangeNameAsync.
        /// </summary>
        public async Task UpdateCustomerPickupAsync(string rentalId, bool pickup)
        {
            var rental = await repository.GetByIdAsync(rentalId);

            rental.IsCustomerPickup = pickup;

            await repository.UpdateAsync(rental);
            await ChangeTaxCodeAsync(rentalId);
        }
    }
}
