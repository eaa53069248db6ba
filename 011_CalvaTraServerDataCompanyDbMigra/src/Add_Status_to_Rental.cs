/*
 * Schema migration that adds a required integer status column to the rentals table, with Down
 * removing it again so the migration can be reverted.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200204185751_Add_Status_to_Rental")]
    public partial class Add_Status_to_Rental : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 fills the column on rows that already exist, since a non-nullable
            // column cannot be left empty.
            migrationBuilder.AddColumn<int>(
                name: "status",
                table: "rentals",
                nullable: false,
                defaultValue: 0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting loses every stored status value.
            migrationBuilder.DropColumn(
                name: "status",
                table: "rentals");
        }
    }
}
