/*
 * Exposes the company-admin API under api/stylesheets/manage as a thin layer over
 * StylesheetsService. It lists the active stylesheets, uploads standard or custom files, updates
 * and deletes single stylesheets, and reads or sets the company's report stylesheet. Edits pass
 * through StylesheetEditMapper in both directions: the incoming edit is applied onto the stored
 * entity, and the saved result is mapped back for the response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CalvaTra.Server.Core.Areas.Stylesheets.Controllers
{
    /// <summary>The report stylesheets page (/stylesheets/manage/stylesheets): list, upload, edit, delete, the company's choice.</summary>
    [Authorize(Policy = "CompanyAdmin")]
    [Route("api/stylesheets/manage")]
    public class StylesheetsController : Controller
    {
        private readonly StylesheetsService service;
        private readonly StylesheetEditMapper editMapper;

        public StylesheetsController(StylesheetsService service, StylesheetEditMapper editMapper)
        {
            this.service = service;
            this.editMapper = editMapper;
        }

        [HttpGet]
        public async Task<IEnumerable<StylesheetListItem>> ListAsync()
        {
            return await service.GetActiveStylesheetsAsync();
        }

        [HttpPost("upload")]
        public async Task<IActionResult> UploadAsync(IEnumerable<IFormFile> standardFiles)
        {
            // Both upload routes call the same service method. The boolean alone marks the files
            // as custom (true) or standard (false). The parameter names standardFiles and
            // customFiles must match the posted multipart field names for binding.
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
        public async Task<StylesheetEdit> UpdateAsync([FromBody] StylesheetEdit edit)
        {
            // The stored stylesheet is loaded first so the mapper applies the edit onto it rather
            // than building a new entity.
            var stylesheet = await service.GetByIdAsync(edit.Id);
            editMapper.Map(edit, stylesheet);
            // The response is the mapped result of UpdateAsync, not the edit that was sent.
            return editMapper.Map(await service.UpdateAsync(stylesheet));
        }

        [HttpDelete]
        public async Task<IActionResult> DeleteAsync([FromBody] StylesheetEdit edit)
        {
            // Only the Id of the JSON body is used, so a DELETE must carry a body rather than a
            // route id.
            await service.DeleteAsync(edit.Id);
            return Ok();
        }

        [HttpGet("company")]
        public async Task<JsonResult> CompanyStylesheetAsync()
        {
            // Json wraps the returned id so the client gets a JSON value.
            return Json(await service.GetReportsStylesheetId());
        }

        [HttpPut("company/{id}")]
        public async Task<JsonResult> SetCompanyStylesheetAsync(string id)
        {
            return Json(await service.SetReportsStylesheetId(id));
        }
    }
}
