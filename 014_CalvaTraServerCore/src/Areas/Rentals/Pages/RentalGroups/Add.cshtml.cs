/*
 * Creates a rental group from the posted form. Both timestamps are set to the server's local time,
 * the group is saved through the injected database context, and the browser is redirected to the
 * group list.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalGroups
{
    public class AddModel : PageModel
    {
        private CompanyDbContext context;

        public AddModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public RentalGroup RentalGroup { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            RentalGroup.Updated = DateTime.Now;
            RentalGroup.Added = DateTime.Now;
            // No Id is generated here, so the group is saved with whatever Id the bound form
            // supplied.
            context.RentalGroups.Add(RentalGroup);
            await context.SaveChangesAsync();
            return Redirect("/rentals/rentalgroups");
        }

    }
}
