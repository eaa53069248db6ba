/*
 * Lists the active reports the current user may run, as flattened button models. Active reports
 * come from the reports service, and the "Reports" authorization policy is evaluated once per
 * report. Each report that fails is dropped, and the rest are wrapped in ReportButton, which turns
 * category arrays into comma-separated strings.
 */
using CalvaTra.Server.Core.Data.Models.AuthedRequests;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Areas.Reports.Models;

namespace CalvaTra.Server.Core.Areas.Companies.Controllers
{
  [Area("companies")]
  [Route("api/[area]/reports/[controller]")]
  public class DashboardController : ControllerBase
  {
    #region Fields

    private readonly ReportsService reportsService;
    private readonly IAuthorizationService authorizationService;

    #endregion Fields

    #region Constructors

    public DashboardController(ReportsService reportsService,
                               IAuthorizationService authorizationService)
    {
      this.reportsService = reportsService;
      this.authorizationService = authorizationService;
    }

    #endregion Constructors

    #region Methods

    [HttpGet("list")]
    public async Task<IEnumerable<ReportButton>> GetReportsAsync()
    {
      var reports = (await reportsService.GetActiveReportsAsync()).ToList();
      // A separate copy is edited so the loop can enumerate reports while failing items are
      // removed; removing from the list being enumerated would throw.
      var newList = reports.ToList();

      foreach (var report in reports)
      {
        // Each report is checked separately against the "Reports" policy using the user name and
        // the report's Id (the key the rules and ReportsHandler use).
        var authResult =
          await authorizationService.
                  AuthorizeAsync(User,
                                 new ReportAuth
                                 {
                                   Username = User.Identity.Name,
                                   ReportId = report.Id
                                 }, "Reports");
        // Reports that pass keep the order the service returned them in.
        if (!authResult.Succeeded)
          newList.Remove(report);
      }

      return newList.Select(r => new ReportButton(r)).ToList();
    }

    #endregion Methods
  }

  /// <summary>
  /// Copy of a report list item for the dashboard, with its categories carried as single strings.
  /// </summary>
  public class ReportButton
  {
    #region Constructors

    /// <summary>
    /// Category ids and names are joined with commas, so ["3","7"] becomes "3,7"; a null array
    /// stays null rather than becoming an empty string.
    /// </summary>
    public ReportButton(ReportListItem report)
    {
      CategoryIds = report.CategoryIds != null
                    ? string.Join(',', report.CategoryIds)
                    : null;

      CategoryNames = report.CategoryNames != null
                      ? string.Join(',', report.CategoryNames)
                      : null;

      CramId = report.CramId;
      Id = report.Id;
      IsCustom = report.IsCustom;
      Name = report.Name;
      Notes = report.Notes;
      DefaultParameters = report.DefaultParameters;
    }

    #endregion Constructors

    #region Properties

    public string CategoryIds { get; set; }
    public string CategoryNames { get; set; }
    public string CramId { get; set; }
    public string Id { get; set; }
    public string DefaultParameters { get; set; }
    public bool IsCustom { get; set; }
    public string Name { get; set; }
    public string Notes { get; set; }

    #endregion Properties
  }
}
