/*
 * An EF Core migration that reworks the rental surcharge and rental detail columns. Up swaps
 * surcharge charge for price and tax_mode, makes surcharge quantity decimal, sets detail price to
 * numeric(28,2) and adds a detail quantity filled with 1. Down reverses these steps.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20200325180924_Extend_Rental_Surcharge")]
	public partial class Extend_Rental_Surcharge : Migration
	{
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Charge values are dropped and not copied into price, so existing surcharges end with
			// a price of 0.
			migrationBuilder.DropColumn(name: "charge", table: "rental_surcharges");

			migrationBuilder.AlterColumn<decimal>(name: "quantity", table: "rental_surcharges", nullable: false, oldClrType: typeof(int), oldType: "integer");

			migrationBuilder.AddColumn<decimal>(
				name: "price",
				table: "rental_surcharges",
				type: "numeric(28,2)",
				nullable: false,
				defaultValue: 0m);

			migrationBuilder.AddColumn<string>(
				name: "tax_mode",
				table: "rental_surcharges",
				nullable: true,
				defaultValue: null);

			migrationBuilder.AlterColumn<decimal>(name: "price", table: "rental_details", type: "numeric(28,2)", nullable: false, oldClrType: typeof(decimal), oldType: "numeric");

			migrationBuilder.AddColumn<decimal>(
				name: "quantity",
				table: "rental_details",
				nullable: false,
				defaultValue: 0m);

			// The added column gave existing detail rows a quantity of 0, so this sets each of
			// them to one unit.
			migrationBuilder.Sql("UPDATE rental_details SET quantity = 1;");
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			migrationBuilder.DropColumn(name: "price", table: "rental_surcharges");

			migrationBuilder.DropColumn(name: "tax_mode", table: "rental_surcharges");

			migrationBuilder.DropColumn(name: "quantity", table: "rental_details");

			migrationBuilder.AlterColumn<int>(name: "quantity", table: "rental_surcharges", type: "integer", nullable: false, oldClrType: typeof(decimal));

			// Every row gets a charge of 0 because the price values were dropped before this step.
			migrationBuilder.AddColumn<decimal>(
				name: "charge",
				table: "rental_surcharges",
				type: "numeric",
				nullable: false,
				defaultValue: 0m);

			migrationBuilder.AlterColumn<decimal>(name: "price", table: "rental_details", type: "numeric", nullable: false, oldClrType: typeof(decimal), oldType: "numeric(28,2)");
		}
	}
}
