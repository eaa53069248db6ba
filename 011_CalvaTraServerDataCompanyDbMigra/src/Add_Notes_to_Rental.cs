/*
 * Adds a nullable string column named notes to the rentals table when the migration is applied,
 * and drops it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20200213215835_Add_Notes_to_Rental")]
	public partial class Add_Notes_to_Rental : Migration
	{
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Nullable, so existing rental rows need no value when the column is added.
			migrationBuilder.AddColumn<string>(
				name: "notes",
				table: "rentals",
				nullable: true);
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			// Dropping the column also discards any notes already stored in it.
			migrationBuilder.DropColumn(
				name: "notes",
				table: "rentals");
		}
	}	
}
