/*
 * Entity Framework Core migration that adds two optional text columns for delivery and pickup
 * notes to the rentals table, and removes them again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

#nullable disable

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20200204171449_Add_Notes_To_Rentals")]
	public partial class Add_Notes_To_Rentals : Migration
	{
		protected override void Up (MigrationBuilder migrationBuilder)
		{
			// Nullable, so existing rental rows get no value and need no default.
			migrationBuilder.AddColumn<string> (
				name: "delivery_notes",
				table: "rentals",
				nullable: true
				);

			migrationBuilder.AddColumn<string> (
				name: "pickup_notes",
				table: "rentals",
				nullable: true
				);
		}

		protected override void Down (MigrationBuilder migrationBuilder)
		{
			// Dropping the columns discards any notes stored in them.
			migrationBuilder.DropColumn (
				name: "delivery_notes",
				table: "rentals"
				);

			migrationBuilder.DropColumn (
				name: "pickup_notes",
				table: "rentals"
				);
		}
	}
}
