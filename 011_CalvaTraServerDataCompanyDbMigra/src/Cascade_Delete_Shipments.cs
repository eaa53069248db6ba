/*
 * Changes the delete rule on two foreign keys, shipment_logs to shipments and shipments to loads,
 * from Restrict to Cascade, and Down sets them back to Restrict. MigrationBuilder has no operation
 * that changes a key's delete action in place, so each key is dropped and then re-added under the
 * same name.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210615141607_Cascade_Delete_Shipments")]
    public partial class Cascade_Delete_Shipments : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both keys are dropped before either is re-added, and they keep their names so that
            // Down can find them.
            migrationBuilder.DropForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments");

            // With Cascade, deleting a shipment also deletes its log rows.
            migrationBuilder.AddForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // This makes a chain: deleting one load deletes its shipments, and through them all of
            // their logs.
            migrationBuilder.AddForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments",
                column: "load_id",
                principalTable: "loads",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs");

            migrationBuilder.DropForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments");

            // Under Restrict, the database rejects deleting a load or shipment that still has rows
            // pointing at it.
            migrationBuilder.AddForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments",
                column: "load_id",
                principalTable: "loads",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
