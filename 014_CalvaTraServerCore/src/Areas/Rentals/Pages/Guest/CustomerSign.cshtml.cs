/*
 * Serves a page, open without sign-in, where a customer reviews a rental and signs it. The GET
 * handler loads the rental, its items, the customer, an optional shipping contact, surcharges and
 * two invoices. It then adds hour readings to each item and copies zip-code state and city onto
 * the contact records for display. The POST handler reloads the rental by the posted Rental.Id,
 * marks it in progress, saves it, stores the submitted signature and redirects to a thank-you
 * page.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Guest
{
    [AllowAnonymous]
    public class CustomerSignModel : PageModel
    {

        private readonly RentalsService rentalsService;

        private readonly RentalsRepository rentalsRepository;

        private readonly CompanyDbContext context;


        public CustomerSignModel(RentalsService rentalsService, CompanyDbContext context, RentalsRepository rentalsRepository)
        {
            this.rentalsService = rentalsService;
            this.context = context;
            this.rentalsRepository = rentalsRepository;
        }

        public bool CollectNewSignature { get; set; }

        public bool CustomersLink { get; set; }

        public List<RentalSurcharge> Surcharges { get; set; }

        public DataModels.Invoices.Invoice Invoice { get; set; }

        public DataModels.Invoices.Invoice ChargesInvoice { get; set; }

        /// <summary>
        /// The ns and cs query flags are only copied into page properties for the view to read. An
        /// unknown rentalId returns 404 before anything else is loaded.
        /// </summary>
        public async Task<IActionResult> OnGetAsync(string rentalId, bool signalr, bool ns = false, bool cs = false)
        {
            CollectNewSignature = ns;

            CustomersLink = cs;

            Rental = await rentalsService.GetByIdAsync(rentalId, true);

            if (Rental == null)
            {
                return NotFound();
            }

            Items = await rentalsService.RentalDetailsAsync(rentalId);

            Customer = await context.Customer.FirstOrDefaultAsync(c => c.Id == Rental.CustomerId);

            ShippingCustomer = await context.Name.FirstOrDefaultAsync(c => c.Id == Rental.ShippingCustomerId);

            Surcharges = await context.RentalSurcharges.Include(c => c.Item).Where(c => c.RentalId == Rental.Id).ToListAsync();

            // Invoices are matched by slip number, "R-" or "R+" plus the rental number, so rental
            // 1042 looks for "R-1042" and "R+1042". Either may be null.
            Invoice = await context.Invoice.FirstOrDefaultAsync(i => i.SlipNumber == "R-" + Rental.Number);

            ChargesInvoice = await context.Invoice.FirstOrDefaultAsync(i => i.SlipNumber == "R+" + Rental.Number);

            // Loaded again through the repository to reach its Logs collection.
            var rental = await rentalsRepository.GetByIdAsync(rentalId, true);


            foreach (var item in Items)
            {
                // Only positive readings count. Readings 120, 95 and 130 sort to 95..130 and give
                // the note "95:130". Items with no readings keep their existing notes.
                var logs = rental.Logs.Where(l => l.ItemId == item.ItemId).Where(l => l.Hours > 0).OrderBy(l => l.Hours).ToList();

                if (logs.Count > 0)
                {
                    item.MaintenanceNotes = logs.First().Hours + ":" + logs.Last().Hours;
                }
            }

            // If no zip code matches, State and City become null through the null-conditional
            // reads below.
            var zipCode = await context.ZipCode.FirstOrDefaultAsync(z => z.Id == Customer.ZipCodeId);

            if (ShippingCustomer != null)
            {
                var sZipCode = await context.ZipCode.FirstOrDefaultAsync(z => z.Id == ShippingCustomer.ZipCodeId);
                ShippingCustomer.MultiCodeY = sZipCode?.State;
                ShippingCustomer.MultiCodeZ = sZipCode?.City;
            }

            Customer.Field51 = zipCode?.State;
            Customer.Field52 = zipCode?.City;

            foreach (var item in Items)
            {
                // Takes the most recently added positive reading for this item in this rental
                // only, or null when there is none.
                item.Hours = (await context.RentalItemLogs.Where(l => l.ItemId == item.ItemId).Where(l => l.Hours > 0).Where(l => l.RentalId == rentalId).OrderByDescending(l => l.Added).FirstOrDefaultAsync())?.Hours;
            }

            return Page();
        }

        [BindProperty]
        public RentalDTO Rental { get; set; }

        public Customer Customer { get; set; }

        public Name ShippingCustomer { get; set; }

        [BindProperty]
        public string Signature { get; set; }
        public List<RentalDetailDTO> Items { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            // Works from the stored rental rather than the posted model. Only Id and Signature are
            // read from the form.
            var rental = await rentalsService.GetByIdAsync(Rental.Id);
            if (rental == null)
            {
                return NotFound();
            }

            // The status is saved before the signature is added.
            rental.Status = RentalStatus.InProgress;
            await rentalsService.UpdateAsync(rental);
            await rentalsService.AddSignatureAsync(Rental.Id, Signature);
            return Redirect("/rentals/guest/thankyou?signalr=true");
        }

    }
}
