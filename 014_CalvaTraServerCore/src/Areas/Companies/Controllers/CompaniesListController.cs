/*
 * Returns every company the companies service reports the signed-in user as administering, mapped
 * to list items and served under the reports manage route.
 */
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Companies.Controllers
{
  [Area("companies")]
  [Route("api/[area]/reports/manage")]
  public class CompaniesListController : ControllerBase
  {
    #region Fields

    private readonly CompaniesService companiesService;
    private readonly CompanyListItemMapper companyMapper;
    private readonly UserManager<User> userManager;

    #endregion Fields

    #region Constructors

    public CompaniesListController(CompaniesService companiesService,
                                   CompanyListItemMapper companyMapper,
                                   UserManager<User> userManager)
    {
      this.companiesService = companiesService;
      this.companyMapper = companyMapper;
      this.userManager = userManager;
    }

    #endregion Constructors

    #region Methods

    [HttpGet("companies")]
    public async Task<IEnumerable<CompanyListItem>> GetCompaniesAsync()
    {
      var user = await userManager.GetUserAsync(User);

      // The user is resolved from the request principal, and the service also receives the
      // request's claims.
      var companies =
        companiesService.GetCompaniesIsAdminOf(user.Id, User.Claims);

      // ToList runs the query synchronously here, so the response carries a fully built list
      // rather than a deferred sequence.
      return
                   companies.
                     Select(c => companyMapper.Map(c)).
                     ToList();
    }

    #endregion Methods
  }
}
