using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Licensing;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Services.Licensing
{
    /// <summary>
    /// Reads the licence keys stored in the application database. It makes no key: keys are
    /// entered by the database's own tools.
    /// </summary>
    public class LicenseKeyService
    {
        private readonly IDbContextFactory<ApplicationDbContext> factory;

        public LicenseKeyService(IDbContextFactory<ApplicationDbContext> factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The stored keys that have not expired.
        /// </summary>
        public async Task<List<LicenseKey>> GetValidLicenseKeysAsync()
        {
            using var context = factory.CreateDbContext();
            var now = DateTime.UtcNow;
            return await context.LicenseKeys.AsNoTracking()
                .Where(k => k.Expires > now)
                .OrderBy(k => k.Name)
                .ToListAsync();
        }
    }
}
