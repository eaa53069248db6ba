/*
 * Serves lists of the users who have access to the company named in the request, mapped to
 * UserDTO. GetRecordsAsync answers a paged grid request: it reads search, sort and paging values
 * straight from query keys such as "search[value]" and "order[0][dir]", counts users before and
 * after the text search, sorts by user name and returns one page. ListAsync returns the whole
 * list, reloaded from the database context with claims. Both ask whether the caller meets the
 * "SystemAdmin" policy and use the answer to decide which admin users stay visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Users.Models;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Users.Controllers
{
    [Area("users")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    public class UsersController : ControllerBase
    {
        private ApplicationDbContext context;
        private UserDTOMapper mapper;
        private readonly CompaniesService companiesService;
        private readonly IAuthorizationService authorizationService;

        public UsersController(ApplicationDbContext context, UserDTOMapper mapper, CompaniesService companiesService,
            IAuthorizationService authorizationService)
        {
            this.context = context;
            this.mapper = mapper;
            this.companiesService = companiesService;
            this.authorizationService = authorizationService;
        }
        
        [HttpGet("search")]
        public async Task<EntriesResponse<UserDTO>> GetRecordsAsync(int draw, int start, int length, bool filterAdmins = false)
        {
            // Succeeded is true only when the caller meets the "SystemAdmin" policy; the admin
            // filter below reads it.
            var isUserSysAdmin = await this.authorizationService.AuthorizeAsync(
                HttpContext.User,
                typeof(UsersController),
                "SystemAdmin"
            );
            
            var all = Request.Query.ToList();
            // A missing key yields the default pair, and its empty value makes FirstOrDefault
            // return null, so search, sortColumn and direction are null when absent.
            var search = all.Where(k => k.Key == "search[value]").FirstOrDefault().Value.FirstOrDefault();
            var sortColumn = all.Where(k => k.Key.Contains("][column]")).FirstOrDefault().Value.FirstOrDefault();
            var direction = all.Where(k => k.Key == "order[0][dir]").FirstOrDefault().Value.FirstOrDefault();
            // Turns the column index into that column's data name, e.g. order[0][column]=2 leads
            // to the value of columns[2][data].
            sortColumn = all.Where(k => k.Key.Contains("columns[" + sortColumn + "][data]")).FirstOrDefault().Value.FirstOrDefault();

            // A user is dropped only when filterAdmins is set, the caller is not a system admin,
            // and the user holds a SystemAdmin claim with value "true".
            var w = companiesService.UsersWithAccess(Request.GetCompanyId())
                .Where(u => !filterAdmins || isUserSysAdmin.Succeeded || !u.Claims.Any(c => c.ClaimType == "SystemAdmin" && c.ClaimValue == "true"));
            var allUsers = w.ToList();
            // RecordsTotal counts users after the access and admin filters but before the text
            // search.
            var total = allUsers.Count;
            
            if (!string.IsNullOrEmpty(search))
            {
                // Every space-separated term must appear somewhere in the user's role names joined
                // with the user name, e.g. "adm jo" matches user "john" with role "Admin".
                allUsers = allUsers.Where(u =>
                {
                    // Both the search terms and the row text are lowercased, so matching ignores case.
                    return search.ToLower().Split(" ").All((string.Join(" ", u.RoleNames.ToList()) + " " + (u.UserName)).ToLower().Contains);
                }).ToList();
            }

            // RecordsFiltered is taken after the search but before paging.
            var filtered = allUsers.Count();
            allUsers = SortRecords(allUsers, direction, sortColumn).ToList();
            
            // With start 20 and length 10 this keeps the 21st to 30th sorted users.
            allUsers = allUsers
                .Skip(start)
                .Take(length)
                .ToList();
            return new EntriesResponse<UserDTO>()
            {
                Draw = draw,
                RecordsTotal = total,
                RecordsFiltered = filtered,
                Records = allUsers.Select(r => mapper.Map(r)).ToList()
            };
        }

        /// <summary>
        /// Orders by UserName only; "asc" sorts ascending, and any other direction, null included,
        /// sorts descending.
        /// </summary>
        private IOrderedEnumerable<Data.Models.Users.User> SortRecords(List<Data.Models.Users.User> records, string direction, string sortColumn)
        {
            return direction == "asc"
                ? records.OrderBy(c => c.UserName)
                : records.OrderByDescending(c => c.UserName);
        }
        
        
        [HttpGet]
        public async Task<JsonResult> ListAsync()
        {
            var isUserSysAdmin = await this.authorizationService.AuthorizeAsync(
                HttpContext.User,
                typeof(UsersController),
                "SystemAdmin"
            );
            var companyUserIds = companiesService.UsersWithAccess(Request.GetCompanyId())
                .Select(u => u.Id)
                .ToList();
            // Callers who fail the SystemAdmin policy do not see users holding a CompanyAdmin
            // claim with value "true".
            var users = await this.context.Users.Include(u => u.Claims)
                .Where(u => companyUserIds.Contains(u.Id))
                .Where(u =>
                isUserSysAdmin.Succeeded
                    ? true
                    : !u.Claims.Any(c => c.ClaimType == "CompanyAdmin" && c.ClaimValue == "true")).ToListAsync();
            
            // Sorting happens after mapping, on the DTOs' Username.
            return new JsonResult(users
                .Select(u => mapper.Map(u))
                .OrderBy(u => u.Username)
                .ToList());
        }
    }
}
