/*
 * Answers calls from legacy servers, which must pass the LegacyServer authentication scheme. A
 * heartbeat needs nothing beyond that check. The connection-string call finds the companies mapped
 * to the calling server's number and records the format version it reports. It then makes sure a
 * set of numbered PostgreSQL login roles exists, and returns each company's number, connection
 * string and id.
 */
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.LegacyServers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "LegacyServer")]
    public class ConfigurationController : ControllerBase
    {
        private readonly ApplicationDbContext db;

        public ConfigurationController(ApplicationDbContext db)
        {
            this.db = db;
        }

        [HttpPost("heartbeat")]
        public IActionResult ReceiveLegacyServerHeartbeat()
        {
            //once we're authorized, we are done
            return base.Ok();
        }

        [HttpGet("connectionStrings")]
        public async Task<IActionResult> ConnectionStrings(string fmtVersion = "16.07")
        {
            var legacyServerNum = Request.GetLegacyServerNumber();

            var companies = await db.Companies.Where(c => c.LegacyServerNumber == legacyServerNum).ToListAsync();

            if (companies.Count < 1)
                return base.NotFound($"No companies found for Legacy Server Number {legacyServerNum}");

            //if we don't need to change the FmtVersion, don't.
            if (!companies.All(c => c.FmtVersion == fmtVersion))
            {
                companies.ForEach(c => c.FmtVersion = fmtVersion);
                await db.SaveChangesAsync();
            }

            // The first company's connection string supplies the password for all the roles
            // created below.
            var con = new Data.Models.Companies.PostgresConnectionInfo(companies[0].ConnectionString);

            var timeshareUsers = Request.GetHeaderInt("TimeshareUsers");

            //ensure that the roles for user 0, user 129 and all Timeshare users exist
            await EnsureLegacyRoleExists(0, con.Password);            
            await EnsureLegacyRoleExists(129, con.Password);
            // Timeshare users map to roles offset by ten, so a TimeshareUsers header of 3 creates
            // user11, user12 and user13; a value below 1 adds none.
            for (int i = 1; i <= timeshareUsers; i++)
            {
                await EnsureLegacyRoleExists(i + 10, con.Password);
            }

            return new JsonResult(new
            {
                Companies = companies.Select(c => new { Number = c.Number, ConnectionString = c.ConnectionString, Id = c.Id }).ToList()
            });
        }

        private async Task EnsureLegacyRoleExists(int userNumber, string password)
        {
            // The password enters the SQL as hex and is decoded inside PostgreSQL, where format
            // with %L quotes it as a literal; a null password becomes an empty string. An existing
            // role raises DUPLICATE_OBJECT, which is caught, so the call succeeds and leaves that
            // role unchanged.
            var passwordHex = Convert.ToHexString(Encoding.UTF8.GetBytes(password ?? string.Empty));
            await db.Database.ExecuteSqlRawAsync($@"
                DO $$
                BEGIN
                    EXECUTE format('CREATE ROLE user{userNumber} WITH LOGIN SUPERUSER PASSWORD %L', convert_from(decode('{passwordHex}', 'hex'), 'UTF8'));
                    EXCEPTION WHEN DUPLICATE_OBJECT THEN RAISE NOTICE 'not creating role, it already exists';
                END
                $$; ");
        }
    }
}
