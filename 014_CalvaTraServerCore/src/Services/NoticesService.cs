/*
 * Repository over Notice entities in ApplicationDbContext that returns the notices in effect right
 * now.
 */
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Services
{
    public class NoticesService : Repository<Notice, ApplicationDbContext>
    {
        public NoticesService(ApplicationDbContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Narrows the base GetActiveOrdered query to notices whose Effective-to-Expires window
        /// holds the current local time, both ends inclusive, earliest Effective first.
        /// </summary>
        public async Task<IList<Notice>> GetActiveNotificationsAsync()
        {
            var now = DateTime.Now;

            return await GetActiveOrdered()
                    .Where(n => n.Effective <= now && n.Expires >= now)
                    .OrderBy(n => n.Effective)
                    .ToListAsync();
        }
    }
}
