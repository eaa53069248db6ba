/*
 * Lists rental groups ordered by name, deletes them in two steps, and creates groups for item
 * stock codes that no group covers yet. GetGroupsAsync fills RentalGroups, which GetDifferences
 * then reads, so each handler loads the groups before comparing. A first delete post only records
 * DeletingId and reloads the list so the page can ask for confirmation; the confirm post removes
 * the row and redirects. Import adds one group per missing code and saves them all in one call.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.RentalGroups
{
    public class IndexModel : PageModel
    {
        private CompanyDbContext context;
        public List<DataModels.Rentals.RentalGroup> RentalGroups { get; set; }

        [BindProperty]
        public String DeletingId { get; set; }
        /// <summary>
        /// Set on GET when at least one stock code has no matching group, so the page can offer the
        /// import.
        /// </summary>
        public bool NeedsImported { get; set; }

        public IndexModel(CompanyDbContext context)
        {
            this.context = context;
        }

        public async Task OnGet()
        {
            await GetGroupsAsync();

            // check for new codes
            var differences = await GetDifferences();
            var diffCount = differences.Count();

            if (diffCount > 0)
            {
                NeedsImported = true;
            }
        }

        public async Task OnPostDeleteAsync(string id)
        {
            DeletingId = id;
            await GetGroupsAsync();
        }


        public async Task<IActionResult> OnPostConfirmDeleteAsync(string id)
        {
            DataModels.Rentals.RentalGroup group = await context.RentalGroups.FirstOrDefaultAsync(g => g.Id == id);
            context.RentalGroups.Remove(group);
            await context.SaveChangesAsync();
            return Redirect("/rentals/rentalgroups");
        }

        public async Task<IActionResult> OnPostImportCodesAsync()
        {
            await GetGroupsAsync();
            var differences = await GetDifferences();

            foreach (var difference in differences)
            {
                // Each missing stock code becomes both the Id and the Name of its new group.
                context.Add(new DataModels.Rentals.RentalGroup
                {
                    Id = difference,
                    Added = DateTime.Now,
                    Name = difference,
                    Updated = DateTime.Now
                });
            }

            await context.SaveChangesAsync();

            return Redirect("/rentals/rentalgroups");
        }


        // anything that is not in the attachment table are codes that are used but not defined
        public async Task<List<string>> GetDifferences()
        {
            // Grouping on StockCode yields distinct codes; empty codes and any code containing a
            // dot or comma are dropped.
            var itemStockCodes = await context.Item
                .GroupBy(i => i.StockCode)
                .Select(c => c.Key)
                .Where(c => !string.IsNullOrEmpty(c))
                .Where(C => !C.Contains(".") && !C.Contains(",")) // no imperial or metric attachments
                .ToListAsync();


            // Reads RentalGroups as loaded by GetGroupsAsync, so that must run first. For example,
            // codes A, B and 1.5 with an existing group A return just B.
            var existingGroupIds = this.RentalGroups.Select(g => g.Id).ToList();

            return itemStockCodes.Where(g => !existingGroupIds.Contains(g)).ToList();


        }

        public async Task GetGroupsAsync()
        {
            RentalGroups = await context.RentalGroups.OrderBy(g => g.Name).ToListAsync();
        }
    }
}
