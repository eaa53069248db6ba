/*
 * An Entity Framework Core migration for CompanyDbContext that adds two nullable text columns,
 * days on rentals and bill_code on rental_contracts, and drops them again on rollback.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201029174101_Days_to_Rentals")]
    public partial class Days_to_Rentals : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable, existing rows simply get null, so no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "days",
                table: "rentals",
                nullable: true);


            migrationBuilder.AddColumn<string>(
                name: "bill_code",
                table: "rental_contracts",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns also discards any values stored in them.
            migrationBuilder.DropColumn(
                name: "days",
                table: "rentals");

            migrationBuilder.DropColumn(
                name: "bill_code",
                table: "rental_contracts");
        }
    }
}
