/*
 * Renames two columns of the form1099 table in an Entity Framework Core migration tied to
 * CompanyDbContext, and Down restores the old names.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210114212312_Rename_1099_Fields")]
    public partial class Rename_1099_Fields : Migration
    {
        /// <summary>
        /// Each rename keeps the column's stored data under its new name.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "dividend",
                table: "form1099",
                newName: "other_income");

            migrationBuilder.RenameColumn(
                name: "w2amount",
                table: "form1099",
                newName: "medical");
        }

        /// <summary>
        /// Reverses Up in the opposite order; each rename touches a different column, so the order
        /// does not change the result.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "medical",
                table: "form1099",
                newName: "w2amount");

            migrationBuilder.RenameColumn(
                name: "other_income",
                table: "form1099",
                newName: "dividend");
        }
    }
}
