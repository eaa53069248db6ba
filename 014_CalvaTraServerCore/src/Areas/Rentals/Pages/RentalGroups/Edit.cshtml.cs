/*
 * Edits one rental group. GET looks the group up by Id and returns 404 when nothing matches. POST
 * writes the bound group back and redirects to the list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalGroups
{
    public class EditModel : PageModel
    {
        private CompanyDbContext context;

        public EditModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public DataModels.Rentals.RentalGroup RentalGroup { get; set; }

        public async Task<IActionResult> OnGetAsync(string id = null)
        {
            RentalGroup = await context.RentalGroups.FirstOrDefaultAsync(g => g.Id == id);

            if (RentalGroup == null)
            {
                return NotFound();
            }

            return Page();
        }


        public async Task<IActionResult> OnPostAsync()
        {
            // Update marks every property of the posted object as modified, so the form must post
            // every value, Id and Added included.
            context.RentalGroups.Update(RentalGroup);
            await context.SaveChangesAsync();

            return Redirect("/rentals/rentalgroups");
        }

    }
}
