/*
 * HTTP API for report categories, open only to the CompanyAdmin policy. It lists active
 * categories, optionally with the standard ones ahead of the custom ones, and adds, updates and
 * deletes a category through CategoriesService. The actions return the service's results
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Core.Areas.Reports.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Reports.Controllers
{
    /// <summary>The report categories grid (/companies/reports/categories) and the category picker of the report edit window.</summary>
    [Authorize(Policy = "CompanyAdmin")]
    [Route("api/companies/reports/categories/list")]
    public class CategoriesController : Controller
    {
        private readonly CategoriesService service;

        public CategoriesController(CategoriesService service)
        {
            this.service = service;
        }

        /// <summary>filter=both: standard and custom categories; otherwise the custom ones.</summary>
        [HttpGet]
        public async Task<IEnumerable<CategoryListItem>> ListAsync(string filter)
        {
            // The custom list is always fetched, because both branches return it.
            var custom = await service.GetActiveCategoriesAsync(true);
            // The comparison is exact and case-sensitive. "Both", null or any other value returns
            // only the custom categories.
            if (filter != "both")
                return custom;
            // Standard categories come first, then the custom ones, in the order each query
            // returns them.
            return (await service.GetActiveCategoriesAsync(false)).Concat(custom).ToList();
        }

        [HttpPost]
        public async Task<CategoryListItem> AddAsync([FromBody] CategoryListItem item)
        {
            return await service.AddAsync(item);
        }

        [HttpPut]
        public async Task<CategoryListItem> UpdateAsync([FromBody] CategoryListItem item)
        {
            return await service.UpdateAsync(item);
        }

        [HttpDelete]
        public async Task<IActionResult> DeleteAsync([FromBody] CategoryListItem item)
        {
            // Only the Id of the posted item is used.
            await service.DeleteAsync(item.Id);
            return Ok();
        }
    }
}
