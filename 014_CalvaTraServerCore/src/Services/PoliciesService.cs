/*
 * Builds one flat list of authorization policies that combines the application's policy tree with
 * the reports stored in each company database. The policy tree from
 * Helpers.GetAuthorizationPolicies is flattened depth-first, with each node recording its parent's
 * Id. Then every company Id in the application database opens its own company context. Each
 * report-category link there becomes a Report entry, and the entries are merged into the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Authorization.Attributes;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.DataModels.Reports;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Services
{
  public class PoliciesService
  {
    private readonly CompanyDbFactory dbFactory;
    private readonly ILogger<UserAuthorizationService> logger;
    private readonly ApplicationDbContext appDb;

    public PoliciesService(
      IDbContextFactory<ApplicationDbContext> factory,
      CompanyDbFactory dbFactory,
      ILogger<UserAuthorizationService> logger)
    {
      this.dbFactory = dbFactory;
      this.logger = logger;
      // One application context is created here and kept for the service's lifetime; PoliciesAsync
      // uses it only to read the company Ids.
      appDb = factory.CreateDbContext();
    }

    public async Task<List<ParentalPolicies>> PoliciesAsync()
    {
      // Each Id drives one pass of the loop below and is what CreateDbContextFromCompanyId
      // receives.
      var companyIds = await appDb.Companies.Select(c => c.Id).ToListAsync();
      
      // Create full app policy list
      var appPolicies = Helpers.GetAuthorizationPolicies()
        .SelectMany(p => FlattenTree(p))
        .Select(p =>
          new ParentalPolicies
          { 
            Type = PolicyType.Policy,
            Description = p.Description,
            Id = p.Id,
            Name = p.Name,
            ParentId = p.ParentId
          })
        .ToList();

      // The try sits inside the loop, so a company whose database or reports fail to load is
      // logged and skipped while the other companies are still merged.
      foreach (var company in companyIds)
      {
        // Add report policies.
        try
        {
          var companyDb = dbFactory.CreateDbContextFromCompanyId(company);
          var reports = await companyDb
            .Reports
            .Include(r => r.CategoryLinks)
            .ThenInclude(l => l.Category)
            .ToListAsync();

          // There is one entry per category link, so a report in two categories yields two entries
          // with the same Id and different ParentIds. For example, custom report 42 becomes Id
          // "42-custom", while non-custom report 42 stays "42".
          var reportPolicies = reports
            .SelectMany(r =>
              r.CategoryLinks
                .Select(l =>
                  new ParentalPolicies
                  {
                    Id = $"{r.Id}{(r.IsCustom ? "-custom" : "")}",
                    Name = r.Name,
                    Description = r.Notes,
                    ParentId = l.Category.ParentPolicyId,
                    Type = PolicyType.Report,
                    AvailableOn = new List<string> { company }
                  }))
              .ToList();

          foreach (var toAdd in reportPolicies)
          {
            // Entries match on both Id and ParentId. If companies A and B both have report "42"
            // under the same parent, there is one entry with AvailableOn [A, B]. The lookup scans
            // the whole growing list for each report entry.
            var existing = appPolicies.FirstOrDefault(
              p => p.Id == toAdd.Id && p.ParentId == toAdd.ParentId);
            
            if (existing != null)
            {
              existing.AvailableOn.Add(company);
            }
            else
            {
              appPolicies.Add(toAdd);
            }
          }
        }
        catch (Exception exception)
        {
          logger.Log(LogLevel.Error, exception, "Error while retrieving company policies.");
        }
      }
      return appPolicies;
    }

    /// <summary>
    /// Returns the root and all its descendants in pre-order, parents before children. The root's
    /// ParentId is null.
    /// </summary>
    public List<ParentalPolicies> FlattenTree(Policy person)
    {
      var accumulator = new List<ParentalPolicies>();
      FlattenPolicyHelper(person, accumulator, null);
      return accumulator;
    }

    /// <summary>
    /// A null ChildPolicies ends the recursion just like an empty one. The parent argument is used
    /// only to fill ParentId.
    /// </summary>
    private void FlattenPolicyHelper(Policy policy, List<ParentalPolicies> accumulator, Policy parent)
    {
      // add item to accumulator
      accumulator.Add(
        new ParentalPolicies
        {
          ChildPolicies = policy.ChildPolicies, 
          Description = policy.Description, 
          Id = policy.Id, 
          Name = policy.Name, 
          ParentId = parent?.Id,
          ReportCategories = policy.ReportCategories, 
        });

      // recursively process each child
      foreach (Policy item in policy.ChildPolicies ?? new List<Policy>())
      {
        FlattenPolicyHelper(item, accumulator, policy);
      }
    }
  }
}
