/*
 * Maps numeric rental numbers to rental Ids. A GET whose id parses as an int looks the rental up
 * by number and redirects back to this page with that rental's Id, so id=1042 is replaced by the
 * matching rental's Id. Any other id, or none, just renders the page.
 */
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Scheduler
{
    public class RentalEditModel : PageModel
    {
        private RentalsService rentalsService;

        public RentalEditModel(RentalsService rentalsService)
        {
            this.rentalsService = rentalsService;
        }


        public async Task<IActionResult> OnGet(string id = null)
        {
            if (int.TryParse(id, out int newId))
            {
                RentalDTO rental = await rentalsService.GetByNumberAsync(newId);
                return Redirect("/rentals/scheduler/rentalEdit?id=" + rental.Id);
            }
            else
            {
                return Page();
            }
        }
    }
}
