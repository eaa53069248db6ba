/*
 * Gives UserGroup rows the shared repository reads and writes over a CompanyDbContext.
 */
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.Repositories.Users
{
    /// <summary>The user groups of a company.</summary>
    public class UserGroupsRepository : Repository<UserGroup, CompanyDbContext>
    {
        public UserGroupsRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
