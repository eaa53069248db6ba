using CalvaTra.Server.Core.GraphQL.Mutations.Users.Inputs;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.Models;
using HotChocolate;
using HotChocolate.Authorization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public partial class Mutations
	{
		#region UserUpdatePolicies
		/// <summary>
		/// Updates the company policies for a user.
		/// </summary>
		/// <param name="policies">The policies.</param>
		/// <param name="userId">The user identifier.</param>
		/// <param name="isSysAdmin">if set to <c>true</c> [is system admin].</param>
		/// <param name="authorizationService">The authorization service.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "CompanyAdmin")]
		public async Task<List<CompanyAuthorizationPolicy>> UserPoliciesUpdateCompany(List<CompanyAuthorizationPolicies> policies, string userId, bool isSysAdmin, [Service] UserAuthorizationService authorizationService)
		{
			// Update policies.
			List<CompanyAuthorizationPolicy> newPolicies = await authorizationService.UpdateCompanyPoliciesAsync(userId, isSysAdmin, policies.Select(p => new CompanyAuthorizationPolicy
			{
				CompanyId = p.CompanyId,
				Enabled = p.Enabled,
				PolicyId = p.PolicyId,
				UserId = userId,
				Type = p.Type
			}).ToList());

			// Return new policies.
			return newPolicies;
		}
		#endregion
	}
}
