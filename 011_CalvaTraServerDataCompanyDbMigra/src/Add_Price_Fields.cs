/*
 * EF Core migration that adds a non-nullable decimal price column to the rental_surcharges and
 * rental_details tables, and whose Down removes both columns again.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations {
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200404114652_Add_Price_Fields")]
    public partial class Add_Price_Fields : Migration {
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The default of 0 fills the new column on rows that already exist, since the column
            // cannot be null.
            migrationBuilder.AddColumn<decimal>(
                name: "price",
                table: "rental_surcharges",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "price",
                table: "rental_details",
                nullable: false,
                defaultValue: 0m);
        }

        /// <summary>
        /// Dropping the columns discards any prices stored in them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder) {
            migrationBuilder.DropColumn(
                name: "price",
                table: "rental_surcharges");

            migrationBuilder.DropColumn(
                name: "price",
                table: "rental_details");
        }
    }
}
