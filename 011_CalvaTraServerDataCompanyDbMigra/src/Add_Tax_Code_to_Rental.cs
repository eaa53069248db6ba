/*
 * Adds an optional text column named tax_code to the rentals table when applied, and drops it
 * again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using CalvaTra.Server.Data.CompanyDb.Repositories;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200309175433_Add_Tax_Code_to_Rental")]
    public partial class Add_Tax_Code_to_Rental : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rental rows keep a null tax code and need no
            // default value.
            migrationBuilder.AddColumn<string>(
                name: "tax_code",
                table: "rentals",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the column with any tax codes stored in it.
            migrationBuilder.DropColumn(
                name: "tax_code",
                table: "rentals");
        }
    }


}
