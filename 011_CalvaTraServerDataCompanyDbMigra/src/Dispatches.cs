/*
 * Adds the schema for dispatches: a dispatches table, a dispatch_logs table of status entries per
 * dispatch, three link tables that join dispatches to invoices, rentals and work orders, and three
 * tables of typed start and end date ranges for invoices, rentals and work orders. Up creates
 * every table first, then the lookup indexes, then the foreign keys, so no key points at a table
 * that does not exist yet, even though dispatches is created last. Down drops the eight tables
 * created here and leaves the invoice, rentals and work_order tables that the keys point at in
 * place. The Migration attribute's id is what EF Core records in its history table and orders
 * migrations by.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore.Metadata;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210604182054_Dispatches")]
    public partial class Dispatches : Migration
    {
        /// <summary>
        /// Each dated table here has the same id, added, updated and row_version columns. Ids are
        /// text, while invoice and work order references are bigint and rental references are text,
        /// matching the key types of the tables the foreign keys below point at.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Holds one row per logged status of a dispatch. Because dispatch_id is nullable, a
            // log row may exist without a dispatch. row_version is flagged with rowVersion: true
            // so EF Core treats it as a concurrency token, and the timestamp columns store values
            // as given, with no time zone conversion.
            migrationBuilder.CreateTable(
                name: "dispatch_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    dispatch_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    status = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatch_logs", x => x.id);
                });

            // Holds date ranges for an invoice, told apart by the free-text type column.
            // invoice_id is required but, as the note before the foreign keys says, it is not
            // checked against the invoice table.
            migrationBuilder.CreateTable(
                name: "invoice_dates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    // the delivery date triggers write is_deleted
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    type = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_invoice_dates", x => x.id);
                });

            // Link table for the many-to-many relation between dispatches and invoices; it has no
            // id or audit columns, only the two keys.
            migrationBuilder.CreateTable(
                name: "invoice_dispatches",
                columns: table => new
                {
                    dispatch_id = table.Column<string>(type: "text", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key keeps each dispatch and invoice pair unique, so inserting
                    // the same pair twice fails. Its index starts with dispatch_id, and no
                    // separate index on invoice_id is created.
                    table.PrimaryKey("pk_invoice_dispatches", x => new { x.dispatch_id, x.invoice_id });
                });

            // Unlike the invoice and work order date tables, rental_dates has no is_deleted
            // column, and its rental_id is nullable text. Its foreign key below sets no onDelete,
            // so EF Core's default of no action applies and a rental that still has date rows
            // cannot be deleted.
            migrationBuilder.CreateTable(
                name: "rental_dates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_dates", x => x.id);
                });

            // Has the same shape as invoice_dispatches, joining dispatches to rentals by text ids
            // with a composite key on both columns.
            migrationBuilder.CreateTable(
                name: "rental_dispatches",
                columns: table => new
                {
                    dispatch_id = table.Column<string>(type: "text", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_dispatches", x => new { x.dispatch_id, x.rental_id });
                });

            // Mirrors invoice_dates for work orders, including the trigger-written is_deleted flag
            // and the lack of a foreign key to work_order.
            migrationBuilder.CreateTable(
                name: "work_order_dates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    work_order_id = table.Column<long>(type: "bigint", nullable: false),
                    // the delivery date triggers write is_deleted
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    type = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_dates", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "work_order_dispatches",
                columns: table => new
                {
                    dispatch_id = table.Column<string>(type: "text", nullable: false),
                    work_order_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_dispatches", x => new { x.dispatch_id, x.work_order_id });
                });

            // Holds only the shared id, audit and row_version columns; status history and links to
            // invoices, rentals and work orders live in the other tables through dispatch_id.
            migrationBuilder.CreateTable(
                name: "dispatches",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatches", x => x.id);
                });

            // Each dates table gets a plain, non-unique index on its owner column, so all ranges
            // for one invoice, rental or work order can be found without a full scan, while one
            // record can still have many ranges.
            migrationBuilder.CreateIndex(
                name: "ix_invoice_dates_record_id",
                table: "invoice_dates",
                column: "invoice_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_dates_record_id",
                table: "rental_dates",
                column: "rental_id");

            migrationBuilder.CreateIndex(
                name: "ix_work_order_dates_record_id",
                table: "work_order_dates",
                column: "work_order_id");

            // Deleting a dispatch cascades to its log rows, and through the keys that follow this
            // pattern, to its rows in invoice_dispatches, rental_dispatches and
            // work_order_dispatches. Log rows with a null dispatch_id are not affected.
            migrationBuilder.AddForeignKey(
                name: "fk_dispatch_logs_dispatches_dispatch_id",
                table: "dispatch_logs",
                column: "dispatch_id",
                principalTable: "dispatches",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_invoice_dispatches_dispatches_dispatch_id",
                table: "invoice_dispatches",
                column: "dispatch_id",
                principalTable: "dispatches",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Deleting an invoice removes its dispatch links but leaves the dispatch and its logs
            // in place; the rental and work order link keys below behave the same way.
            migrationBuilder.AddForeignKey(
                name: "fk_invoice_dispatches_invoice_invoice_id",
                table: "invoice_dispatches",
                column: "invoice_id",
                principalTable: "invoice",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // invoice_dates and work_order_dates get no key to their record: the delivery date triggers
            // (Delivery_Date_Triggers) add the dates row before the invoice or work order row exists.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_dates_rentals_record_id",
                table: "rental_dates",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_rental_dispatches_dispatches_dispatch_id",
                table: "rental_dispatches",
                column: "dispatch_id",
                principalTable: "dispatches",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // With both keys cascading, a link row disappears when either its dispatch or its
            // rental is deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_dispatches_rentals_rental_id",
                table: "rental_dispatches",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_work_order_dispatches_dispatches_dispatch_id",
                table: "work_order_dispatches",
                column: "dispatch_id",
                principalTable: "dispatches",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // work_order_id is bigint here, as in work_order_dates, while the rental links use
            // text ids.
            migrationBuilder.AddForeignKey(
                name: "fk_work_order_dispatches_work_order_work_order_id",
                table: "work_order_dispatches",
                column: "work_order_id",
                principalTable: "work_order",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Dropping these tables discards all dispatch, log, link and date data; re-applying Up
        /// recreates only empty tables.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "dispatch_logs");

            migrationBuilder.DropTable(
                name: "invoice_dates");

            migrationBuilder.DropTable(
                name: "invoice_dispatches");

            migrationBuilder.DropTable(
                name: "rental_dates");

            migrationBuilder.DropTable(
                name: "rental_dispatches");

            migrationBuilder.DropTable(
                name: "work_order_dates");

            migrationBuilder.DropTable(
                name: "work_order_dispatches");

            // Dropped last because dispatch_logs and the three link tables hold foreign keys to
            // it, and those tables are already gone by this point.
            migrationBuilder.DropTable(
                name: "dispatches");
        }
    }
}
