/*
 * HTTP API for the company's reports, open only to the CompanyAdmin policy. It lists active
 * reports, uploads standard or custom report files, edits and deletes a report, and attaches or
 * detaches categories. A report is addressed by its id together with an IsCustom/custom flag, and
 * each service call passes that flag. Updates take a read, copy, save, map-back path through
 * ReportListItemMapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Reports.Controllers
{
    /// <summary>The company's reports grid (/companies/reports/reports) and its upload, edit and delete windows.</summary>
    [Authorize(Policy = "CompanyAdmin")]
    [Route("api/companies/reports/manage")]
    public class ManageController : Controller
    {
        private readonly ReportsService service;
        private readonly ReportListItemMapper listItemMapper;
        private readonly CategoryListItemMapper categoryMapper;

        public ManageController(ReportsService service, ReportListItemMapper listItemMapper, CategoryListItemMapper categoryMapper)
        {
            this.service = service;
            this.listItemMapper = listItemMapper;
            this.categoryMapper = categoryMapper;
        }

        [HttpGet]
        public async Task<IEnumerable<ReportListItem>> ListAsync()
        {
            return await service.GetActiveReportsAsync();
        }

        [HttpPost("upload")]
        public async Task<IActionResult> UploadAsync(IEnumerable<IFormFile> standardFiles)
        {
            // The file collection binds from the multipart form field named after the parameter
            // (standardFiles here, customFiles below). The false and true arguments choose
            // standard or custom storage.
            await service.UploadAsync(standardFiles, false);
            return Ok();
        }

        [HttpPost("uploadcustom")]
        public async Task<IActionResult> UploadCustomAsync(IEnumerable<IFormFile> customFiles)
        {
            await service.UploadAsync(customFiles, true);
            return Ok();
        }

        [HttpPut]
        public async Task<ReportListItem> UpdateAsync([FromBody] ReportListItem item)
        {
            // The edited fields go onto the stored report, which keeps its definition.
            var report = await service.GetByIdAsync(item.Id, item.IsCustom);
            listItemMapper.Map(item, report);
            // The company id is read from the current request, not from the posted item.
            var updated = await service.UpdateAsync(report, item.IsCustom, Request.GetCompanyId());
            // The saved report is mapped back, so the grid gets the values as stored, not as
            // posted.
            return listItemMapper.Map(updated);
        }

        [HttpDelete]
        public async Task<IActionResult> DeleteAsync([FromBody] ReportListItem item)
        {
            await service.DeleteAsync(item.Id, item.IsCustom);
            return Ok();
        }

        [HttpGet("{id}/categories")]
        public async Task<IEnumerable<CategoryListItem>> CategoriesAsync(string id, bool custom)
        {
            // The report's id comes from the route and the custom flag from the query string.
            return (await service.GetCategoriesByReportIdAsync(id, custom)).Select(c => categoryMapper.Map(c)).ToList();
        }

        [HttpPost("{id}/categories")]
        public async Task<CategoryListItem> AddCategoryAsync(string id, bool custom, [FromBody] CategoryListItem category)
        {
            // The body's category Id is all the service receives. The posted category is echoed
            // back unchanged.
            await service.AddToCategory(id, category.Id, custom);
            return category;
        }

        [HttpDelete("{id}/categories")]
        public async Task<IActionResult> RemoveCategoryAsync(string id, bool custom, [FromBody] CategoryListItem category)
        {
            await service.RemoveFromCategory(id, category.Id, custom);
            return Ok();
        }
    }
}
