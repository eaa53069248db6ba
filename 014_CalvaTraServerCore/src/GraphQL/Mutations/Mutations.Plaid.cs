using CalvaTra.Server.Data.Services;
using HotChocolate;
using HotChocolate.Authorization;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
    public partial class Mutations
    {
		/// <summary>
		/// Exchanges the token.
		/// </summary>
		/// <param name="publicKey">The public key.</param>
		/// <param name="service">The service.</param>
		/// <returns></returns>
		[Authorize]
		public async Task<bool> PlaidExchangeTokenAsync(string publicKey, [Service] PlaidService service)
		{
			// Exchange public token for permanent token.
			await service.ExchangeTokenAsync(publicKey);

			// Success.
			return true;
		}
	}
}
