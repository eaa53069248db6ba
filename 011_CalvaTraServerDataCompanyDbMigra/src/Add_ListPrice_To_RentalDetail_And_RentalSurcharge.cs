/*
 * Adds a decimal list_price column to rental_details and rental_surcharges and rewrites existing
 * rows so that price holds a per-unit amount. Each table goes through the same three SQL steps in
 * order: zero quantities on non-'M' rows become 1, price becomes extended_price divided by
 * quantity, and 'M' rows take their rental's total as list price. Down removes both columns and
 * leaves the changed prices and quantities as they are.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20200406205336_Add_ListPrice_To_RentalDetail_And_RentalSurcharge")]
	public partial class Add_ListPrice_To_RentalDetail_And_RentalSurcharge : Migration
	{
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Existing rows get 0 here, and only manual-tax rows are given another value by the
			// SQL below.
			migrationBuilder.AddColumn<decimal>("list_price", "rental_surcharges", defaultValue: 0m);
			migrationBuilder.AddColumn<decimal>("list_price", "rental_details", defaultValue: 0m);

			// Update rental details
			migrationBuilder.Sql(@"UPDATE rental_details SET quantity = 1 WHERE COALESCE(tax_mode, '') <> 'M' AND quantity = 0;");
			// This must run after the quantity step so no row divides by zero; extended_price 30
			// with quantity 3 gives price 10. COALESCE makes rows with a null tax_mode count as
			// non-'M'.
			migrationBuilder.Sql(@"UPDATE rental_details SET price = extended_price / quantity WHERE COALESCE(tax_mode, '') <> 'M';");
			// Manual-tax rows get quantity 0 and a list price equal to the sum of their rental's
			// lines that are neither 'M' nor 'E', or 0 when the rental has no such
			// lines.
			migrationBuilder.Sql(@"
                WITH totals AS (
	                SELECT rental_id, SUM(extended_price) AS total
	                FROM rental_details
	                WHERE COALESCE(tax_mode, '') <> 'M' AND COALESCE(tax_mode, '') <> 'E'
	                GROUP BY rental_id
                )
                UPDATE rental_details 
                SET price = extended_price, quantity = 0, 
	                list_price = COALESCE((SELECT totals.total FROM totals WHERE totals.rental_id = rental_details.rental_id), 0)
                WHERE tax_mode = 'M';
            ");

			// Update rental surcharges
			migrationBuilder.Sql(@"UPDATE rental_surcharges SET quantity = 1 WHERE COALESCE(tax_mode, '') <> 'M' AND quantity = 0;");
			// Same order as for details: quantities are fixed before dividing.
			migrationBuilder.Sql(@"UPDATE rental_surcharges SET price = extended_price / quantity WHERE COALESCE(tax_mode, '') <> 'M';");
			// Totals here sum rental_surcharges rows only, so a surcharge's list price never
			// includes rental_details amounts.
			migrationBuilder.Sql(@"
                WITH totals AS (
	                SELECT rental_id, SUM(extended_price) AS total
	                FROM rental_surcharges
	                WHERE COALESCE(tax_mode, '') <> 'M' AND COALESCE(tax_mode, '') <> 'E'
	                GROUP BY rental_id
                )
                UPDATE rental_surcharges 
                SET price = extended_price, quantity = 0, 
	                list_price = COALESCE((SELECT totals.total FROM totals WHERE totals.rental_id = rental_surcharges.rental_id), 0)
                WHERE tax_mode = 'M';
            ");
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			migrationBuilder.DropColumn("list_price", "rental_surcharges");
			migrationBuilder.DropColumn("list_price", "rental_details");
		}
	}
}
