/*
 * EF Core schema migration that adds three nullable columns to the "name" table (a date for sales
 * tax expiry plus text tax number and tax status) and removes them again on rollback.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220418152949_Add_Sales_Tax_Fields")]
    public partial class Add_Sales_Tax_Fields : Migration
    {
        /// <summary>
        /// Every column is nullable, so existing rows in "name" receive null and no default value
        /// is needed.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The "date" column type keeps only the day, so any time part of the DateTime is not
            // stored.
            migrationBuilder.AddColumn<DateTime>(
                name: "sales_tax_expire",
                table: "name",
                type: "date",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "tax_number",
                table: "name",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "tax_status",
                table: "name",
                type: "text",
                nullable: true);
        }

        /// <summary>
        /// Rolling back drops exactly the columns Up adds, which discards any values already stored
        /// in them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "sales_tax_expire",
                table: "name");

            migrationBuilder.DropColumn(
                name: "tax_number",
                table: "name");

            migrationBuilder.DropColumn(
                name: "tax_status",
                table: "name");
        }
    }
}
