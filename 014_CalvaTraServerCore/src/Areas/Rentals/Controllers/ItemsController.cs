/*
 * Serves a JSON list of stocked items at api/rentals/Items/list, reading through an EF Core
 * context supplied by dependency injection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.DataModels.Rentals;
using Microsoft.Extensions.Logging;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers {
		[Area("rentals")]
		[Route("api/[area]/[controller]")]
			public class ItemsController : Controller {
			private CompanyDbContext context;

			public ItemsController(CompanyDbContext context) {
				this.context = context;
			}
			[HttpGet("list")]
			public async Task<JsonResult> ListAsync() {
				// Items whose StockCode is null or empty are left out. EF Core translates the
				// filter into the database query, and every matching row is loaded into memory
				// before it is serialized.
				var itemsWithProperStockCode = await context.Item.Where(i => !String.IsNullOrEmpty(i.StockCode)).ToListAsync();
				return Json(itemsWithProperStockCode);
			}


		}
}
