/*
 * Edits one rental type template. GET finds it by Id and returns 404 if none matches. POST writes
 * the bound template back through the context and redirects to the type list.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalTypes
{
    public class EditModel : PageModel
    {
        private CompanyDbContext context;

        public EditModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public DataModels.Rentals.RentalTypeTemplate RentalType { get; set; }

        public async Task<IActionResult> OnGetAsync(string id = null)
        {
            RentalType = await context.RentalTypeTemplates.FirstOrDefaultAsync(g => g.Id == id);

            if (RentalType == null)
            {
                return NotFound();
            }

            return Page();
        }


        public async Task<IActionResult> OnPostAsync()
        {
            // Update marks all properties modified, so the form must post every value, Id and
            // Added included, or they are saved as bound.
            context.RentalTypeTemplates.Update(RentalType);
            await context.SaveChangesAsync();

            return Redirect("/rentals/rentaltypes");
        }

    }
}
