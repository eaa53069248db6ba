/*
 * Serves company endpoints for the signed-in user. These are a paged, searchable and sortable
 * table of the companies the user administers, a capped dropdown search over the same set, and a
 * switch that stores a chosen company id in a cookie. The table path loads the user's admin
 * companies and filters them in memory by search terms. It then maps them to DTOs, probes each
 * company's own database for pending migrations, and finally sorts and pages the result.
 */
using CalvaTra.Server.Core.Areas.Companies.Models;
using CalvaTra.Server.Core.Areas.Users.Controllers;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using NinjaNye.SearchExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Companies.Controllers
{
  [Area("companies")]
  [Route("api/[area]")]
  [ApiController]
  public class CompaniesController : ControllerBase
  {
    private readonly IConfiguration configuration;
    private readonly CompanyDbFactory dbFactory;
    private readonly CompanyDTOMapper mapper;
    private readonly CompanySelectMapper selectMapper;
    private readonly CompaniesService service;
    private readonly IDbContextFactory<ApplicationDbContext> appDbFactory;
    private readonly UserManager<User> userManager;

    public CompaniesController(IConfiguration configuration,
        CompanyDbFactory dbFactory,
        CompaniesService service,
        CompanyDTOMapper mapper,
        CompanySelectMapper selectMapper,
        IDbContextFactory<ApplicationDbContext> appDbFactory,
        UserManager<User> userManager)
    {
      this.configuration = configuration;
      this.dbFactory = dbFactory;
      this.mapper = mapper;
      this.selectMapper = selectMapper;
      this.service = service;
      this.appDbFactory = appDbFactory;
      this.userManager = userManager;
    }

    // GET: search
    [Authorize(Policy = "CompanyAdmin")]
    [HttpGet("search")]
    public async Task<EntriesResponse<CompanyDTO>> GetRecordsAsync(int draw, int start, int length)
    {
      // Reads bracketed query keys such as search[value] directly from the query string; when a
      // key is absent the chained FirstOrDefault calls give null.
      var search = Request.Query.ToList().Where(k => k.Key == "search[value]").FirstOrDefault().Value.FirstOrDefault();
      // Holds the value of the first key containing "][column]", a column index such as 2. The
      // lookup below replaces it with the value of columns[2][data], the field name that
      // SortRecords switches on.
      var sortColumn = Request.Query.ToList().Where(k => k.Key.Contains($"][column]")).FirstOrDefault().Value.FirstOrDefault();
      var direction = Request.Query.ToList().Where(k => k.Key == "order[0][dir]").FirstOrDefault().Value.FirstOrDefault();
      sortColumn = Request.Query.ToList().Where(k => k.Key.Contains($"columns[{sortColumn}][data]")).FirstOrDefault().Value.FirstOrDefault();

      var user = await userManager.GetUserAsync(User);

      var companies = await service.GetCompaniesIsAdminOf(user.Id, User.Claims).ToListAsync();

      // Counted before the search filter, so RecordsTotal covers every admin company while
      // RecordsFiltered covers only the matches.
      var totalCount = companies.Count();

      if (!string.IsNullOrEmpty(search))
      {
        // Every space-separated term must occur, case-insensitively, in the name joined to the
        // connection string: "acme prod" keeps a company named Acme whose connection string
        // contains prod.
        companies = companies.Where(
            u => search.ToLower().Split(" ")
            .All((u.Name + " " + u.ConnectionString).ToLower().Contains)).ToList();
      }

      var filteredCount = companies.Count();

      // Migration status is filled in before sorting because one sort column uses it, so every
      // filtered company is probed, not only the returned page.
      var data = await SetPendingMigrationsAsync(companies.Select(r => mapper.Map(r)).ToList());
      // Paging is applied after sorting, so start and length pick a window of the sorted list.
      data = SortRecords(data, direction, sortColumn).Skip(start).Take(length).ToList();


      return new EntriesResponse<CompanyDTO>
      {
        Draw = draw,
        RecordsTotal = totalCount,
        RecordsFiltered = filteredCount,
        Records = data
      };
    }

    private async Task<List<CompanyDTO>> SetPendingMigrationsAsync(List<CompanyDTO> list)
    {
      foreach (var company in list)
      {
        var connection = configuration.GetConnectionString(company.Id);
        // Companies with no connection string configured under their id are not probed and keep
        // the HasPendingMigrations value the mapper gave them.
        if (!string.IsNullOrWhiteSpace(connection))
        {
          try
          {
            var db = dbFactory.CreateDbContextFromCompanyId(company.Id);
            company.HasPendingMigrations =
            (
              await db.Database.GetPendingMigrationsAsync()
            ).Count() > 0;
          }
          catch (Exception)
          {
            // A failure while opening or querying the company database is reported the same as
            // having pending migrations.
            company.HasPendingMigrations = true;
          }
        }
      }
      return list;
    }

    /// <summary>
    /// The lowercased column name selects the key; "server" and any unrecognised name sort by
    /// LegacyServerNumber, and any direction other than "asc" sorts descending.
    /// </summary>
    private IOrderedEnumerable<CompanyDTO> SortRecords(List<CompanyDTO> records, string direction, string sortColumn)
    {
      switch (sortColumn.ToLower())
      {
        case "connectionstringkey":
          return direction == "asc" ? records.OrderBy(c => c.PgConnection.ToString()) : records.OrderByDescending(c => c.PgConnection.ToString());
        case "haspendingmigrations":
          return direction == "asc" ? records.OrderBy(c => c.HasPendingMigrations) : records.OrderByDescending(c => c.HasPendingMigrations);
        case "name":
          return direction == "asc" ? records.OrderBy(c => c.Name) : records.OrderByDescending(c => c.Name);
        case "number":
          return direction == "asc" ? records.OrderBy(c => c.Number) : records.OrderByDescending(c => c.Number);
        case "server":
        default:
          return direction == "asc" ? records.OrderBy(c => c.LegacyServerNumber) : records.OrderByDescending(c => c.LegacyServerNumber);
      }
    }

    /// <summary>
    /// Used for dropdown searching in the dropdown search
    /// </summary>
    [HttpGet("dropdownSearch/{query?}")]
    public async Task<IEnumerable<CompanySelect>> SearchAsync(string query = null)
    {
      var user = await userManager.GetUserAsync(User);

      var companies =
        service.
          GetCompaniesIsAdminOf(user.Id, User.Claims);

      // first filter companies by filter options
      if (!string.IsNullOrWhiteSpace(query))
      {
        var filters = query.ToLower().Split(' ');

        // Each lowercased term from the single-space split must appear in the lowercased company
        // name.
        companies =
          companies.
            Search(r => r.Name.ToLower()).
            ContainingAll(filters);
      }

      // At most 50 companies are mapped to dropdown items.
      return
        await companies.Take(50).Select(r => selectMapper.Map(r)).
                                     ToListAsync();
    }

    /// <summary>
    /// Changes the users company cookie, so that all actions in the company portal are
    /// tied to the users selected company.
    /// </summary>
    [HttpGet("switchToCompany/{id}")]
    public async Task<IActionResult> SwitchToCompanyAsync(string id)
    {
      if (string.IsNullOrWhiteSpace(id))
        return NotFound();

      using var db = appDbFactory.CreateDbContext();
      // The user row is looked up by the identity name in a context that is disposed when the
      // method returns.
      var user = await db.Users.FirstOrDefaultAsync(u => u.UserName == User.Identity.Name);

      var list =
        service.
          GetCompaniesIsAssociateOf(user.Id, User.Claims);

      // Only a company the user is an associate of can be selected; otherwise Unauthorized is
      // returned and no cookie is written.
      var match =
        await list.FirstOrDefaultAsync(c => c.Id == id);

      if (match == null)
        return Unauthorized();

      Response.AppendCompanyIdCookie(id);

      return Ok();
    }
  }
}
