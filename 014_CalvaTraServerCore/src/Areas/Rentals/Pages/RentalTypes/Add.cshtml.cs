/*
 * Creates a rental type template from the posted form. It stamps both timestamps with local time
 * and gives the template a fresh GUID string as Id, replacing any Id the form sent, then saves and
 * redirects to the type list.
 */
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalTypes
{
    public class AddModel : PageModel
    {
        private CompanyDbContext context;

        public AddModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public RentalTypeTemplate RentalType { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            RentalType.Updated = DateTime.Now;
            RentalType.Added = DateTime.Now;
            RentalType.Id = Guid.NewGuid().ToString();

            context.RentalTypeTemplates.Add(RentalType);
            await context.SaveChangesAsync();
            return Redirect("/rentals/rentaltypes");
        }
    }
}
