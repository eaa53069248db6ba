/*
 * Extends the company database schema as an Entity Framework Core migration bound to
 * CompanyDbContext, adding a nullable numeric weight column to the work order, rental and invoice
 * date tables and a nullable text color column to the vehicle table. Up applies the changes and
 * Down reverses them.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211102152402_Weights_and_Truck_Colors")]
    public partial class Weights_and_Truck_Colors : Migration
    {
        /// <summary>
        /// Every added column is nullable, so existing rows get null and the columns can be added
        /// to populated tables without a default value.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<decimal>(
                name: "weight",
                table: "work_order_dates",
                type: "numeric",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "color",
                table: "vehicle",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "weight",
                table: "rental_dates",
                type: "numeric",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "weight",
                table: "invoice_dates",
                type: "numeric",
                nullable: true);
        }

        /// <summary>
        /// Drops exactly the four columns Up adds, so rolling back discards any weights and colors
        /// already stored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "weight",
                table: "work_order_dates");

            migrationBuilder.DropColumn(
                name: "color",
                table: "vehicle");

            migrationBuilder.DropColumn(
                name: "weight",
                table: "rental_dates");

            migrationBuilder.DropColumn(
                name: "weight",
                table: "invoice_dates");
        }
    }
}
