/*
 * Renames the price column of the rental_surcharges table to extended_price when this migration is
 * applied, and restores the old name when it is rolled back.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200331215328_Standardize_Rental_Colunm_Names")]
    public partial class Standardize_Rental_Colunm_Names : Migration
    {
        #region Methods
        #region Protected Methods
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            
            // The arguments run as old name, table, new name, so any code that still maps a price
            // column on this table would fail after this step.
            migrationBuilder.RenameColumn("price", "rental_surcharges", "extended_price");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Exactly mirrors Up so rolling back leaves the schema as it was.
            migrationBuilder.RenameColumn("extended_price", "rental_surcharges", "price");            
        }
        #endregion
        #endregion
    }
}
