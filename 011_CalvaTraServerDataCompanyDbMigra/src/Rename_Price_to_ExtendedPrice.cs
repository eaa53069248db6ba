/*
 * Renames the price column of rental_details to extended_price when applied, and back when rolled
 * back.
 */
#region

using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#endregion

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200330184346_Rename_Price_to_ExtendedPrice")]
    public partial class Rename_Price_to_ExtendedPrice : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Arguments are positional: current column name, table, then new name; a rename keeps
            // the stored values rather than dropping and re-adding the column.
            migrationBuilder.RenameColumn(
                "price",
                "rental_details",
                "extended_price");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Mirrors Up exactly, so rolling back restores the earlier price name.
            migrationBuilder.RenameColumn(
                "extended_price",
                "rental_details",
                "price");
        }
    }
}
