/*
 * Entity Framework Core migration for CompanyDbContext: Up adds a nullable text column tax_mode to
 * rental_details and Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200206202113_Add_TaxMode_to_RentalDetail")]
    public partial class Add_TaxMode_to_RentalDetail : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable lets existing rows keep NULL, so no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "tax_mode",
                table: "rental_details",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes every stored tax_mode value.
            migrationBuilder.DropColumn(
                name: "tax_mode",
                table: "rental_details");
        }
    }
}
