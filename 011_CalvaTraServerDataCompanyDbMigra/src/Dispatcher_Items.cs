/*
 * An Entity Framework Core migration that lets work order and invoice shipments each reference a
 * row in the item table through a new nullable text item_id column. Up adds the columns, indexes
 * them, then adds the foreign keys to item.id. Down undoes the same steps in reverse dependency
 * order.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210903160446_Dispatcher_Items")]
    public partial class Dispatcher_Items : Migration
    {
        /// <summary>
        /// Columns are created before the indexes and foreign keys because both refer to them by
        /// name.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing shipment rows get null and need no default; a null item_id
            // means the shipment is linked to no item.
            migrationBuilder.AddColumn<string>(
                name: "item_id",
                table: "work_order_shipments",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "item_id",
                table: "invoice_shipments",
                type: "text",
                nullable: true);

            // Indexes the new column so joins and lookups by item on this table avoid a full scan.
            migrationBuilder.CreateIndex(
                name: "ix_work_order_shipments_item_id",
                table: "work_order_shipments",
                column: "item_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_shipments_item_id",
                table: "invoice_shipments",
                column: "item_id");

            // No onDelete is passed, so EF Core uses its NoAction default, and the database
            // rejects deleting an item that shipments still reference.
            migrationBuilder.AddForeignKey(
                name: "fk_invoice_shipments_item_item_id",
                table: "invoice_shipments",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_work_order_shipments_item_item_id",
                table: "work_order_shipments",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id");
        }

        /// <summary>
        /// Foreign keys are dropped first, then the indexes, then the columns, since each depends
        /// on the column it covers.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_invoice_shipments_item_item_id",
                table: "invoice_shipments");

            migrationBuilder.DropForeignKey(
                name: "fk_work_order_shipments_item_item_id",
                table: "work_order_shipments");

            migrationBuilder.DropIndex(
                name: "ix_work_order_shipments_item_id",
                table: "work_order_shipments");

            migrationBuilder.DropIndex(
                name: "ix_invoice_shipments_item_id",
                table: "invoice_shipments");

            // Dropping the columns discards any item links stored in shipments, and reapplying Up
            // does not restore them.
            migrationBuilder.DropColumn(
                name: "item_id",
                table: "work_order_shipments");

            migrationBuilder.DropColumn(
                name: "item_id",
                table: "invoice_shipments");
        }
    }
}
