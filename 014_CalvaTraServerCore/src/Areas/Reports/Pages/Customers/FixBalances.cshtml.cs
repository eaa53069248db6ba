/*
 * Lets a user who meets the "CompanyAdmin" policy run the database function
 * fix_customers_posted_balances over a customer id range taken from the query string, then renders
 * the page again. The call goes through the company context's own Npgsql connection rather than a
 * new one.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Npgsql;
using System.Data.Common;
using System.Data;
using NpgsqlTypes;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Reports.Pages.Customers
{
	[Authorize(Policy = "CompanyAdmin")]
	public class FixBalancesModel : PageModel
	{
		private CompanyDbContext dbContext;
		public FixBalancesModel(CompanyDbContext dbContext)
		{
			this.dbContext = dbContext;
		}
		public async Task<IActionResult> OnGetAsync(string startCustomerId, string endCustomerId)
		{
            // The connection is the EF context's own, cast to NpgsqlConnection.
            using (NpgsqlConnection con = dbContext.Database.GetDbConnection() as NpgsqlConnection)
			{
				using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT fix_customers_posted_balances(@start_id, @end_id)", con))
				{
					// Both ids are sent as text parameters.
					cmd.Parameters.Add(new NpgsqlParameter("@start_id", NpgsqlDbType.Text){ Value = startCustomerId});
					cmd.Parameters.Add(new NpgsqlParameter("@end_id", NpgsqlDbType.Text){ Value = endCustomerId});
                    // The connection is opened only when closed, so one the context already opened
                    // is reused as is.
                    if(con.State == ConnectionState.Closed)
                    {
                        con.Open();
                    }
                    await cmd.ExecuteNonQueryAsync();
				}
			}
			
            return Page();
		}
	}
}
