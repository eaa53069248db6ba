using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.GraphQL.Exceptions;
using CalvaTra.Server.Core.GraphQL.Mutations.Users.Inputs;
using CalvaTra.Server.Core.Services.Models;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.Repositories.Users;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Http;
using HotChocolate.Authorization;
using CalvaTra.Server.Core.GraphQL.Mutations.Users.Models;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.GraphQL.Queries.Users;
using Microsoft.AspNetCore.Authorization;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Users
{
    /// <summary>
    /// Group add, remove and update mutations, all limited to the CompanyAdmin policy.
    /// </summary>
    [ExtendObjectType(typeof(Mutations))]
    public class UserGroupsMutations
    {
        /// <summary>
        /// Adds a new user group.
        /// </summary>
        /// <param name="name">The group name.</param>
        /// <param name="notes">The group notes.</param>
        /// <returns>Returns the newly created group model.</returns>
        [HotChocolate.Authorization.Authorize(Policy = "CompanyAdmin")]
        public async Task<UserGroup> UserGroupAdd(string name, string notes, [Service] UserGroupsRepository repository)
        {
            var newGroup = new UserGroup
            {
                Name = name,
                Notes = notes
            };

            return await repository.AddAsync(newGroup);
        }

        /// <summary>
        /// Removes a user group given its id.
        /// </summary>
        /// <param name="id">The id of the group to remove.</param>
        /// <returns>Returns a successful result.</returns>
        [HotChocolate.Authorization.Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> UserGroupRemove(string id, [Service] UserGroupsRepository repository)
        {
            await repository.DeleteAsync(id);
            return new Result(true);
        }

        /// <summary>
        /// Updates a user group given its id.
        /// </summary>
        /// <param name="id">The id of the group to update.</param>
        /// <param name="userGroup">The group values, members and authorizations to apply.</param>
        /// <returns>Returns the updated group model.</returns>
        [HotChocolate.Authorization.Authorize(Policy = "CompanyAdmin")]
        public async Task<UserGroup> UserGroupUpdate(string id, UserGroupInput userGroup,
            [Service] UserGroupsRepository repository,
            [Service] ReportAuthorizationService reportAuthorizationService,
            [Service] IHttpContextAccessor accessor,
            [Service] UserAuthorizationPoliciesCache policiesCache)
        {
            var dbGroup = await repository.GetByIdAsync(id);

            // Update the group
            dbGroup.Updated = DateTime.Now;
            dbGroup.Name = userGroup.Name;
            dbGroup.Notes = userGroup.Notes;
            // The old member list is kept so users taken out of the group also have their cached
            // policies dropped below.
            var previousMembers = dbGroup.Members;
            dbGroup.Members = userGroup.Members;
            // Only entries of type Policy are stored on the group; Report entries go to the report
            // authorization service instead.
            dbGroup.Policies = userGroup.Authorizations.Where(p => p.Type == PolicyType.Policy).Select(p => p.PolicyId).ToArray();

            // Process report policies.
            await reportAuthorizationService.UpdateReportAuthorizationAsync(
                userGroup.Authorizations.Where(p => p.Type == PolicyType.Report).ToList(),
                accessor.HttpContext.Request.GetCompanyId(),
                sysAdmin: false,
                groupId: id
            );

            // Caches are invalidated only after the save, so a cache refill reads the saved
            // members and policies.
            await repository.SaveChangesAsync();

            // The union covers current and former members, each once. With no previous list it
            // falls back to the current members. Example: old {a, b}, new {b, c} invalidates a, b
            // and c.
            foreach (var userId in dbGroup.Members.Union(previousMembers ?? dbGroup.Members))
            {
                policiesCache.InvalidateCache(userId);
            }

            return dbGroup;
        }
    }
}
