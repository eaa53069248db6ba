/*
 * Manages the extra charges on a rental. Add and update first set ExtendedPrice to Quantity times
 * Price, write through the surcharge repository, and ask the rentals service to redo the rental's
 * tax code. They then detach and reload the charge so the caller gets the stored row. Delete reads
 * the charge before removing it, keeping its rental Id for the tax update. The overage check adds
 * negative auto-order lines and hour charges when logged hours exceed the allowance, saving once
 * at the end.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Rentals;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using System.Linq;
using HotChocolate;
using System.Collections.Generic;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Server.Core.Areas.Rentals.Services
{
    public class RentalSurchargesService
    {
        private readonly RentalSurchargesRepository repository;
        private readonly RentalsService rentalsService;
        private readonly RentalsRepository rentalsRepository;


        public RentalSurchargesService(RentalSurchargesRepository repository, RentalsService rentalsService, RentalsRepository rentalsRepository)
        {
            this.repository = repository;
            this.rentalsService = rentalsService;
            this.rentalsRepository = rentalsRepository;
        }


        public async Task<RentalSurcharge> AddAsync(RentalSurcharge charge)
        {
            // For example, Quantity 3 at Price 25.00 gives 75.00; any ExtendedPrice sent by the
            // caller is overwritten.
            charge.ExtendedPrice = charge.Quantity * charge.Price;

            // The inserted row's Id is kept because the charge is reloaded by that Id after the
            // tax update.
            var newCharge = await repository.AddAsync(charge, returnInsert: true);
            var newChargeId = newCharge.Id;

            await rentalsService.ChangeTaxCodeAsync(charge.RentalId);

            repository.context.Entry(charge).State = EntityState.Detached; // stops the charge from being 'added' a 2nd time
            var item = await GetByIdAsync(newChargeId);
            return item;
        }

        public async Task DeleteAsync(string id)
        {
            // Loaded first because its RentalId is still needed for the tax update once the row is
            // gone.
            var charge = await GetByIdAsync(id);
            var rentalId = charge.RentalId;

            await repository.DeleteAsync(id, true);
            await rentalsService.ChangeTaxCodeAsync(rentalId);
        }

        public async Task<RentalSurcharge> GetByIdAsync(string id)
        {
            var charge = await repository.GetByIdAsync(id, true);
            return charge;
        }

        public async Task<List<Item>> GetSurchargeItemsAsync()
        {
            var items = await repository.context.Item.Where(i => i.Id == ".WASH" || i.Id == ".HR" || i.Id == "FUD" || i.Id == "MISC").ToListAsync();
            return items;
        }

        public async Task<List<RentalSurcharge>> RentalSurchargesForRentalAsync(string rentalId)
        {
            var charges = await repository.context.RentalSurcharges.Where(c => c.RentalId == rentalId && c.TaxMode != "X").ToListAsync(); // x is for automatic hour charges, customer does not see invoice
            return charges;
        }

        public async Task<RentalSurcharge> UpdateAsync(RentalSurcharge charge)
        {
            // Recomputed so an edited quantity or price carries into the stored extended price.
            charge.ExtendedPrice = charge.Quantity * charge.Price;

            await repository.UpdateAsync(charge, returnUpdated: true, tracking: false);
            await rentalsService.ChangeTaxCodeAsync(charge.RentalId);

            repository.context.Entry(charge).State = EntityState.Detached; // stops the charge from being 'added' a 2nd time

            var item = await GetByIdAsync(charge.Id);
            return item;
        }

        // hour charges are based on the logged hours and the min amount of hours, add new hours charge if needed
        public async Task CheckAndAddOverageSurchargesAsync(string rentalId)
        {
            var rental = await rentalsRepository.GetByIdAsync(rentalId, true);

            // A rental that already has any .HR line is left untouched, negative lines included.
            // The test runs once before the loop, so one call can add an .HR line for each detail.
            if (rental.Surcharges.Where(s => s.ItemId == ".HR").Any()) return;

            foreach (var detail in rental.Details)
            {
                // Searches rental.Surcharges, which includes lines added earlier in this loop, so
                // two details sharing one auto-order item add only one negative line.
                var detailSurcharge = rental.Surcharges.FirstOrDefault(d => d.ItemId == detail.Item.AutoOrderItemId);

                if (!String.IsNullOrEmpty(detail.Item.AutoOrderItemId) && detailSurcharge == null)
                {
                    // add new surcharge line for negative part
                    var detailItem = rental.Details.FirstOrDefault(d => d.ItemId == (detail.Item.AutoOrderItemId));
                    // The negative line copies the detail whose ItemId equals the auto-order item,
                    // negating its price and extended price at quantity 1; for example, a 150.00
                    // detail yields -150.00.
                    if (detailItem != null)
                    {
                        rental.Surcharges.Add(new RentalSurcharge
                        {
                            Id = Guid.NewGuid().ToString(),
                            Price = detailItem.Price * -1,
                            ExtendedPrice = detailItem.ExtendedPrice * -1,
                            ItemId = detailItem.ItemId,
                            RentalId = rentalId,
                            Quantity = 1,
                            Added = DateTime.Now
                        });
                    }
                }

                // Logs for this detail's item, oldest first, so the first and last give the span
                // of hour readings.
                List<RentalItemLog> logs = rental.Logs.Where(l => l.ItemId == detail.ItemId).OrderBy(l => l.Added).ToList();

                if (logs.Count > 1)
                {
                    var diff = logs.Last().Hours - logs.First().Hours;

                    // A null HoursAllowed counts as 1000. For example, readings of 100 then 1300
                    // give 1200 hours used, so 200 extra hours.
                    var extraHours = diff - (rental.HoursAllowed ?? 1000);

                    if (extraHours > 0)
                    {

                        // The hourly rate is parsed from the item's Spare10 text; empty text means
                        // 0, and non-numeric text makes Decimal.Parse throw. A rate of 12.5 for
                        // 200 extra hours gives an extended price of 2500.
                        decimal hourCost = Decimal.Parse(String.IsNullOrEmpty(detail.Item.Spare10) ? "0.0" : detail.Item.Spare10);
                        rental.Surcharges.Add(new RentalSurcharge 
                        { 
                            Added = DateTime.Now, 
                            Id = Guid.NewGuid().ToString(), 
                            ItemId = ".HR", 
                            RentalId = rental.Id, 
                            Price = hourCost, 
                            Quantity = extraHours, 
                            ExtendedPrice = hourCost * extraHours 
                        });
                    }
                    
                }

                
            }

            // The lines above are only added to the rental's collections; this single save is what
            // writes them.
            await rentalsRepository.SaveChangesAsync();
        }

    }
}
