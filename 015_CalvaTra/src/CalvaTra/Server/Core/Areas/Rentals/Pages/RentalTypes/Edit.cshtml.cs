/*
 * Loads a rental type template by id for editing on GET, then on POST writes the bound template
 * back through the rental service, saves, and redirects to the List page.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalTypes
{
    public class EditModel : PageModel
    {
        readonly IRentalManagementService _rentalService;

        /// <summary>
        /// This is bound from the form only on POST, since BindProperty skips GET by default; OnGet
        /// fills it itself.
        /// </summary>
        [BindProperty]
        public RentalTypeTemplate RentalType { get; set; }

        public EditModel(IRentalManagementService rentalService)
        {
            _rentalService = rentalService;
        }

        public IActionResult OnGet(Int32 Id)
        {
            RentalType = _rentalService.GetRentalTypeTemplate(Id);

            return Page();
        }

        public IActionResult OnPost()
        {
            // Invalid input re-renders the form with the posted values and errors, and nothing
            // reaches the service.
            if (!ModelState.IsValid)
                return Page();

            _rentalService.UpdateRentalTypeTemplate(RentalType);
            _rentalService.Save();

            return RedirectToPage($@"List");
        }
    }
}
