/*
 * Changes the delete rule of four foreign keys that link rental_contract_signatures,
 * rental_details, rental_item_logs and rental_surcharges to rentals through their rental_id
 * column. Up sets all four to Cascade and Down sets them back to Restrict. Each method first drops
 * all four constraints and then re-adds them under the same names, so the only thing that differs
 * between the two directions is the onDelete value.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200402175406_Cascade_Delete_Rental")]
    public partial class Cascade_Delete_Rental : Migration
    {
        /// <summary>
        /// Runs in two phases: it drops all four keys first, then re-adds them. A constraint can
        /// only be added once the one with the same name is gone, otherwise the add would fail on
        /// the duplicate name.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each drop names both the constraint and its table. These names must match the ones
            // the re-add calls below use, and the ones Down drops later.
            migrationBuilder.DropForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges");

            // With Cascade, deleting a row in rentals also deletes every signature, detail, item
            // log and surcharge row whose rental_id holds that row's id. For example, removing
            // rental 7 removes all four kinds of child rows pointing at 7.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Surcharge rows follow the same cascade rule as the other three child tables.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Uses the same drop-then-add order as Up, so Down can run directly after Up and leave the
        /// same four constraints in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges");

            // With Restrict, deleting a rental that still has child rows is rejected. Callers must
            // delete signatures, details, item logs and surcharges before deleting the rental
            // itself.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_item_logs_rentals_rental_id",
                table: "rental_item_logs",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // This is the last of the four keys to go back to Restrict.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_surcharges_rentals_rental_id",
                table: "rental_surcharges",
            column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
