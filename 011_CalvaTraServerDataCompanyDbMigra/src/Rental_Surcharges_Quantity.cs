/*
 * An Entity Framework Core migration that adds a required integer quantity column to the
 * rental_surcharges table on Up and removes it on Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200324202131_Rental_Surcharges_Quantity")]
    public partial class Rental_Surcharges_Quantity : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in the table are filled with the default
            // value of 0.
            migrationBuilder.AddColumn<int>(
                name: "quantity",
                table: "rental_surcharges",
                nullable: false,
                defaultValue: 0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored quantity, which is not restored by
            // reapplying Up.
            migrationBuilder.DropColumn(
                name: "quantity",
                table: "rental_surcharges");
        }
    }
}
