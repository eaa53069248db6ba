/*
 * Lists all rental type templates and deletes them in two steps. The delete post only stores the
 * chosen Id in DeletingId and reloads the list, so the page renders again with a confirmation for
 * that row. The confirm post looks the template up, removes it, saves, and redirects back to the
 * list.
 */
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalTypes
{
    public class IndexModel : PageModel
    {
        private CompanyDbContext context;

        public IndexModel(CompanyDbContext context)
        {
            this.context = context;
        }

        public List<RentalTypeTemplate> RentalTypes { get; set; }

        [BindProperty]
        public string DeletingId { get; set; }

        public async Task OnGet()
        {
            // No ordering is applied, so the list follows whatever order the database returns.
            RentalTypes = await context.RentalTypeTemplates.ToListAsync();
        }

        public async Task OnPostDeleteAsync(string id)
        {
            DeletingId = id;
            RentalTypes = await context.RentalTypeTemplates.ToListAsync();
        }


        public async Task<IActionResult> OnPostConfirmDeleteAsync(string id)
        {
            RentalTypeTemplate rentalType = await context.RentalTypeTemplates.FirstOrDefaultAsync(g => g.Id == id);
            context.RentalTypeTemplates.Remove(rentalType);
            await context.SaveChangesAsync();
            return Redirect("/rentals/rentaltypes");
        }
    }
}
