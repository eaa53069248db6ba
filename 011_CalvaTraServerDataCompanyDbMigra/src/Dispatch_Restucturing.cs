/*
 * Reshapes three shipment link tables in a PostgreSQL database: work_order_shipments,
 * rental_shipments and invoice_shipments. Each gets a generated text id as its single-column
 * primary key in place of the composite key that Down rebuilds, plus added, updated, is_deleted
 * and row_version columns. Nullable detail-id foreign keys are added to rental_shipments and to
 * the work order, rental and invoice dates tables. Up runs in a set order: drop keys, relax
 * nullability, add columns with placeholder defaults, fill ids with raw SQL, then build keys,
 * indexes and foreign keys. Down undoes these steps in roughly reverse order.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210916134319_Dispatch_Restucturing")]
    public partial class Dispatch_Restucturing : Migration
    {
        /// <summary>
        /// Applies the restructuring. Each step depends on the one before it, so reordering breaks
        /// the migration. Old keys must be gone before columns change. Ids must be filled before
        /// the new primary keys exist. Referenced columns must exist before indexes and foreign
        /// keys are built on them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropped here and recreated near the end of Up with Restrict. Down puts it back with
            // Cascade, so this pair switches the delete behaviour for rentals.
            migrationBuilder.DropForeignKey(
                name: "fk_rental_shipments_rentals_rental_id",
                table: "rental_shipments");

            // The primary keys are dropped before any AlterColumn. PostgreSQL forbids dropping NOT
            // NULL on a column that belongs to a primary key, so the nullability changes below
            // would fail otherwise.
            migrationBuilder.DropPrimaryKey(
                name: "pk_work_order_shipments",
                table: "work_order_shipments");

            migrationBuilder.DropPrimaryKey(
                name: "pk_rental_shipments",
                table: "rental_shipments");

            migrationBuilder.DropPrimaryKey(
                name: "pk_invoice_shipments",
                table: "invoice_shipments");

            // Once shipment_id is no longer part of the key it may be null. The same change is
            // made to rental_id and shipment_id on rental_shipments and to shipment_id on
            // invoice_shipments.
            migrationBuilder.AlterColumn<string>(
                name: "shipment_id",
                table: "work_order_shipments",
                type: "text",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "text");

            // The empty-string default exists only so a NOT NULL column can be added to a table
            // that already has rows. Every existing row starts with '', which would collide under
            // a key, so the Sql step must overwrite these values before AddPrimaryKey runs.
            migrationBuilder.AddColumn<string>(
                name: "id",
                table: "work_order_shipments",
                type: "text",
                nullable: false,
                defaultValue: "");

            // Existing rows get 0001-01-01 00:00 as their added and updated timestamps. Only rows
            // written after the migration carry real times.
            migrationBuilder.AddColumn<DateTime>(
                name: "added",
                table: "work_order_shipments",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Existing rows default to not deleted, so they stay visible to anything that filters
            // on is_deleted.
            migrationBuilder.AddColumn<bool>(
                name: "is_deleted",
                table: "work_order_shipments",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Marked as a row version, so EF Core can treat it as a concurrency token. It has no
            // default, so rows that exist at migration time hold null here.
            migrationBuilder.AddColumn<byte[]>(
                name: "row_version",
                table: "work_order_shipments",
                type: "bytea",
                rowVersion: true,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "updated",
                table: "work_order_shipments",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Nullable, so existing dates rows need no value. Its foreign key added later points
            // at item.id.
            migrationBuilder.AddColumn<string>(
                name: "work_order_detail_id",
                table: "work_order_dates",
                type: "text",
                nullable: true);

            // Making rental_id nullable means a rental shipment row can exist without a rental.
            // This is allowed now that rental_id is no longer part of the primary key.
            migrationBuilder.AlterColumn<string>(
                name: "rental_id",
                table: "rental_shipments",
                type: "text",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "text");

            migrationBuilder.AlterColumn<string>(
                name: "shipment_id",
                table: "rental_shipments",
                type: "text",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "text");

            migrationBuilder.AddColumn<string>(
                name: "id",
                table: "rental_shipments",
                type: "text",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<DateTime>(
                name: "added",
                table: "rental_shipments",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.AddColumn<bool>(
                name: "is_deleted",
                table: "rental_shipments",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Links a rental shipment to a rental_details row. It stays nullable because existing
            // rows have no such link.
            migrationBuilder.AddColumn<string>(
                name: "rental_detail_id",
                table: "rental_shipments",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "row_version",
                table: "rental_shipments",
                type: "bytea",
                rowVersion: true,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "updated",
                table: "rental_shipments",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Same kind of optional link for rental_dates. Its foreign key targets
            // rental_details.id.
            migrationBuilder.AddColumn<string>(
                name: "rental_detail_id",
                table: "rental_dates",
                type: "text",
                nullable: true);

            // As on the other two link tables, shipment_id becomes nullable before the table gets
            // its new single-column key.
            migrationBuilder.AlterColumn<string>(
                name: "shipment_id",
                table: "invoice_shipments",
                type: "text",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "text");

            migrationBuilder.AddColumn<string>(
                name: "id",
                table: "invoice_shipments",
                type: "text",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<DateTime>(
                name: "added",
                table: "invoice_shipments",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.AddColumn<bool>(
                name: "is_deleted",
                table: "invoice_shipments",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<byte[]>(
                name: "row_version",
                table: "invoice_shipments",
                type: "bytea",
                rowVersion: true,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "updated",
                table: "invoice_shipments",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Like the work order dates column, this one is nullable and is later given a foreign
            // key to item.id.
            migrationBuilder.AddColumn<string>(
                name: "invoice_detail_id",
                table: "invoice_dates",
                type: "text",
                nullable: true);

            // Replaces the '' placeholder ids with unique values. The md5 input joins random(),
            // clock_timestamp() and ctid, the row's physical location, so each row hashes
            // different text. The 32 hex digits are cast to uuid and back to text, giving the
            // usual hyphenated 36-character form. The WHERE id = '' filter touches only
            // placeholder rows. The three statements go in one Sql call.
            migrationBuilder.Sql(
                "UPDATE work_order_shipments SET id = md5(random()::text || clock_timestamp()::text || ctid::text)::uuid::text WHERE id = '';" +
                "UPDATE rental_shipments SET id = md5(random()::text || clock_timestamp()::text || ctid::text)::uuid::text WHERE id = '';" +
                "UPDATE invoice_shipments SET id = md5(random()::text || clock_timestamp()::text || ctid::text)::uuid::text WHERE id = '';");

            // This can only succeed after the Sql step. If two or more rows still held '', the key
            // would fail on duplicate values.
            migrationBuilder.AddPrimaryKey(
                name: "pk_work_order_shipments",
                table: "work_order_shipments",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_rental_shipments",
                table: "rental_shipments",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_invoice_shipments",
                table: "invoice_shipments",
                column: "id");

            // Index on shipment_id. shipment_id is no longer the leading column of a primary key,
            // so lookups by shipment would otherwise have no index to use.
            migrationBuilder.CreateIndex(
                name: "ix_work_order_shipments_shipment_id",
                table: "work_order_shipments",
                column: "shipment_id");

            // Each new detail-id foreign key column gets its own index. The same pattern repeats
            // below for rental_shipments.rental_detail_id, rental_dates and invoice_dates.
            migrationBuilder.CreateIndex(
                name: "ix_work_order_dates_work_order_detail_id",
                table: "work_order_dates",
                column: "work_order_detail_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_shipments_rental_detail_id",
                table: "rental_shipments",
                column: "rental_detail_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_shipments_shipment_id",
                table: "rental_shipments",
                column: "shipment_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_dates_rental_detail_id",
                table: "rental_dates",
                column: "rental_detail_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_shipments_shipment_id",
                table: "invoice_shipments",
                column: "shipment_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_dates_invoice_detail_id",
                table: "invoice_dates",
                column: "invoice_detail_id");

            // Restrict blocks deleting an item row while any invoice_dates row still references
            // it. Null invoice_detail_id values are not checked.
            migrationBuilder.AddForeignKey(
                name: "fk_invoice_dates_item_invoice_detail_id",
                table: "invoice_dates",
                column: "invoice_detail_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Restrict applies to all the foreign keys added in Up. A referenced rental_details or
            // item row cannot be deleted while it is still referenced.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_dates_rental_details_rental_detail_id",
                table: "rental_dates",
                column: "rental_detail_id",
                principalTable: "rental_details",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // A rental shipment can now point at a specific rental_details row as well as at a
            // rental.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_shipments_rental_details_rental_detail_id",
                table: "rental_shipments",
                column: "rental_detail_id",
                principalTable: "rental_details",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Recreates the foreign key dropped at the start of Up, now with Restrict. Deleting a
            // rental that still has shipment rows fails instead of removing them.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_shipments_rentals_rental_id",
                table: "rental_shipments",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Like invoice_dates, work_order_dates references item.id, not a work order details
            // table.
            migrationBuilder.AddForeignKey(
                name: "fk_work_order_dates_item_work_order_detail_id",
                table: "work_order_dates",
                column: "work_order_detail_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverts the schema. Foreign keys and the new primary keys go first, because they depend
        /// on columns dropped afterwards. The old columns are then made NOT NULL again so the
        /// composite keys can be rebuilt on them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // All five foreign keys from Up are removed before their columns are dropped.
            migrationBuilder.DropForeignKey(
                name: "fk_invoice_dates_item_invoice_detail_id",
                table: "invoice_dates");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_dates_rental_details_rental_detail_id",
                table: "rental_dates");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_shipments_rental_details_rental_detail_id",
                table: "rental_shipments");

            migrationBuilder.DropForeignKey(
                name: "fk_rental_shipments_rentals_rental_id",
                table: "rental_shipments");

            migrationBuilder.DropForeignKey(
                name: "fk_work_order_dates_item_work_order_detail_id",
                table: "work_order_dates");

            // Each new single-column key is dropped before its id column, together with the
            // indexes added in Up for that table.
            migrationBuilder.DropPrimaryKey(
                name: "pk_work_order_shipments",
                table: "work_order_shipments");

            migrationBuilder.DropIndex(
                name: "ix_work_order_shipments_shipment_id",
                table: "work_order_shipments");

            migrationBuilder.DropIndex(
                name: "ix_work_order_dates_work_order_detail_id",
                table: "work_order_dates");

            migrationBuilder.DropPrimaryKey(
                name: "pk_rental_shipments",
                table: "rental_shipments");

            migrationBuilder.DropIndex(
                name: "ix_rental_shipments_rental_detail_id",
                table: "rental_shipments");

            migrationBuilder.DropIndex(
                name: "ix_rental_shipments_shipment_id",
                table: "rental_shipments");

            migrationBuilder.DropIndex(
                name: "ix_rental_dates_rental_detail_id",
                table: "rental_dates");

            migrationBuilder.DropPrimaryKey(
                name: "pk_invoice_shipments",
                table: "invoice_shipments");

            migrationBuilder.DropIndex(
                name: "ix_invoice_shipments_shipment_id",
                table: "invoice_shipments");

            migrationBuilder.DropIndex(
                name: "ix_invoice_dates_invoice_detail_id",
                table: "invoice_dates");

            // Dropping these columns discards the generated ids, timestamps, soft-delete flags and
            // row versions. Re-running Up afterwards generates fresh ids.
            migrationBuilder.DropColumn(
                name: "id",
                table: "work_order_shipments");

            migrationBuilder.DropColumn(
                name: "added",
                table: "work_order_shipments");

            migrationBuilder.DropColumn(
                name: "is_deleted",
                table: "work_order_shipments");

            migrationBuilder.DropColumn(
                name: "row_version",
                table: "work_order_shipments");

            migrationBuilder.DropColumn(
                name: "updated",
                table: "work_order_shipments");

            migrationBuilder.DropColumn(
                name: "work_order_detail_id",
                table: "work_order_dates");

            migrationBuilder.DropColumn(
                name: "id",
                table: "rental_shipments");

            migrationBuilder.DropColumn(
                name: "added",
                table: "rental_shipments");

            migrationBuilder.DropColumn(
                name: "is_deleted",
                table: "rental_shipments");

            // Any rental_detail_id links stored since Up are lost here. The same holds for the
            // detail-id columns on the three dates tables.
            migrationBuilder.DropColumn(
                name: "rental_detail_id",
                table: "rental_shipments");

            migrationBuilder.DropColumn(
                name: "row_version",
                table: "rental_shipments");

            migrationBuilder.DropColumn(
                name: "updated",
                table: "rental_shipments");

            migrationBuilder.DropColumn(
                name: "rental_detail_id",
                table: "rental_dates");

            migrationBuilder.DropColumn(
                name: "id",
                table: "invoice_shipments");

            migrationBuilder.DropColumn(
                name: "added",
                table: "invoice_shipments");

            migrationBuilder.DropColumn(
                name: "is_deleted",
                table: "invoice_shipments");

            migrationBuilder.DropColumn(
                name: "row_version",
                table: "invoice_shipments");

            migrationBuilder.DropColumn(
                name: "updated",
                table: "invoice_shipments");

            migrationBuilder.DropColumn(
                name: "invoice_detail_id",
                table: "invoice_dates");

            // Restores NOT NULL with an empty-string default. The composite keys below require
            // their columns to be non-null.
            migrationBuilder.AlterColumn<string>(
                name: "shipment_id",
                table: "work_order_shipments",
                type: "text",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "text",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "shipment_id",
                table: "rental_shipments",
                type: "text",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "text",
                oldNullable: true);

            // rental_id must be non-null again before it becomes part of the rental_shipments
            // composite key.
            migrationBuilder.AlterColumn<string>(
                name: "rental_id",
                table: "rental_shipments",
                type: "text",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "text",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "shipment_id",
                table: "invoice_shipments",
                type: "text",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "text",
                oldNullable: true);

            // Rebuilds the composite keys (shipment_id with work_order_id, rental_id or
            // invoice_id). This fails if, while Up was in effect, duplicate pairs were stored,
            // because the single id key permitted them.
            migrationBuilder.AddPrimaryKey(
                name: "pk_work_order_shipments",
                table: "work_order_shipments",
                columns: new[] { "shipment_id", "work_order_id" });

            migrationBuilder.AddPrimaryKey(
                name: "pk_rental_shipments",
                table: "rental_shipments",
                columns: new[] { "shipment_id", "rental_id" });

            migrationBuilder.AddPrimaryKey(
                name: "pk_invoice_shipments",
                table: "invoice_shipments",
                columns: new[] { "shipment_id", "invoice_id" });

            // Restores the rental foreign key with Cascade. Deleting a rental again deletes its
            // shipment rows.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_shipments_rentals_rental_id",
                table: "rental_shipments",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
