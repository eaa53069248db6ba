/*
 * Up drops the dispatch tables and builds the shipping schema in three passes. First it creates
 * each new table with only its primary key. Then it adds the indexes, and last it adds every
 * foreign key. Because of this, the new tables can be created in any order, even though they refer
 * to each other and to invoice, rentals, work_order, drivers, vehicle and zip_code, which must
 * already exist. Down drops the new tables, children before their parents, and recreates the
 * dispatch tables with inline foreign keys. Neither direction copies rows, so data in the dropped
 * tables is lost either way.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    /// <summary>
    /// Replaces the dispatches of 20210604182054_Dispatches by loads that carry shipments: a shipment links rentals,
    /// work orders and invoices to a pickup and a delivery address, and its logs give its status.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210611174709_Restructure_Dispatching")]
    public partial class Restructure_Dispatching : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The logs and link tables go before dispatches because, as Down shows for
            // dispatch_logs and invoice_dispatches, they hold foreign keys to dispatches.
            // PostgreSQL refuses to drop a table that other tables' constraints still reference.
            migrationBuilder.DropTable(
                name: "dispatch_logs");

            migrationBuilder.DropTable(
                name: "invoice_dispatches");

            migrationBuilder.DropTable(
                name: "rental_dispatches");

            migrationBuilder.DropTable(
                name: "work_order_dispatches");

            migrationBuilder.DropTable(
                name: "dispatches");

            // The link tables are created without foreign keys because shipments does not exist
            // yet; every foreign key is added only after all tables below are in place.
            migrationBuilder.CreateTable(
                name: "invoice_shipments",
                columns: table => new
                {
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    shipment_id = table.Column<string>(type: "text", nullable: false, defaultValue: "")
                },
                constraints: table =>
                {
                    // The key leads with shipment_id, so it also serves lookups by shipment alone,
                    // while lookups by invoice use ix_invoice_shipments_invoice_id below. The pair
                    // also lets an invoice be linked to a given shipment at most once, and a
                    // duplicate insert fails.
                    table.PrimaryKey("pk_invoice_shipments", x => new { x.shipment_id, x.invoice_id });
                });

            migrationBuilder.CreateTable(
                name: "rental_shipments",
                columns: table => new
                {
                    rental_id = table.Column<string>(type: "text", nullable: false, defaultValue: ""),
                    shipment_id = table.Column<string>(type: "text", nullable: false, defaultValue: "")
                },
                constraints: table =>
                {
                    // rental_id is text, while the other link tables use bigint ids. Its type has
                    // to be comparable with rentals.id for the foreign key added below to succeed.
                    table.PrimaryKey("pk_rental_shipments", x => new { x.shipment_id, x.rental_id });
                });

            migrationBuilder.CreateTable(
                name: "work_order_shipments",
                columns: table => new
                {
                    work_order_id = table.Column<long>(type: "bigint", nullable: false),
                    shipment_id = table.Column<string>(type: "text", nullable: false, defaultValue: "")
                },
                constraints: table =>
                {
                    // Same layout as the two link tables above: shipment first in the key, with a
                    // separate index on work_order_id.
                    table.PrimaryKey("pk_work_order_shipments", x => new { x.shipment_id, x.work_order_id });
                });

            // shipment_id here is nullable, so a log row needs no shipment. With the Restrict
            // foreign key added below, a shipment that still has log rows cannot be deleted until
            // those rows are removed or detached.
            migrationBuilder.CreateTable(
                name: "shipment_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    shipment_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    status = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipment_logs", x => x.id);
                });

            // pickup_address_id and delivery_address_id both point into addresses, each with its
            // own index and foreign key. Both are nullable, so a shipment row can exist with
            // either or neither set.
            migrationBuilder.CreateTable(
                name: "shipments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    number = table.Column<int>(type: "integer", nullable: false),
                    pickup_address_id = table.Column<string>(type: "text", nullable: true),
                    delivery_address_id = table.Column<string>(type: "text", nullable: true),
                    tracking = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    load_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_shipments", x => x.id);
                });

            // truck_id references vehicle and driver_id references drivers. Both are nullable, so
            // a load row can exist without a truck or driver.
            migrationBuilder.CreateTable(
                name: "loads",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    number = table.Column<int>(type: "integer", nullable: false),
                    truck_id = table.Column<string>(type: "text", nullable: true),
                    driver_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_loads", x => x.id);
                });

            // zip_code_id is the only reference an address holds; an address is linked to
            // shipments from the shipments side.
            migrationBuilder.CreateTable(
                name: "addresses",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line1 = table.Column<string>(type: "text", nullable: true),
                    line2 = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_addresses", x => x.id);
                });

            // Each foreign-key column gets an index. PostgreSQL does not index referencing columns
            // by itself, and these indexes serve joins and the checks run when a referenced row is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "ix_invoice_shipments_invoice_id",
                table: "invoice_shipments",
                column: "invoice_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_shipments_rental_id",
                table: "rental_shipments",
                column: "rental_id");

            migrationBuilder.CreateIndex(
                name: "ix_work_order_shipments_work_order_id",
                table: "work_order_shipments",
                column: "work_order_id");

            migrationBuilder.CreateIndex(
                name: "ix_shipment_logs_shipment_id",
                table: "shipment_logs",
                column: "shipment_id");

            // There are separate indexes for delivery and pickup because each address column is
            // searched on its own. For example, finding the shipments delivered to one address
            // scans only ix_shipments_delivery_address_id.
            migrationBuilder.CreateIndex(
                name: "ix_shipments_delivery_address_id",
                table: "shipments",
                column: "delivery_address_id");

            migrationBuilder.CreateIndex(
                name: "ix_shipments_load_id",
                table: "shipments",
                column: "load_id");

            migrationBuilder.CreateIndex(
                name: "ix_shipments_pickup_address_id",
                table: "shipments",
                column: "pickup_address_id");

            migrationBuilder.CreateIndex(
                name: "ix_loads_driver_id",
                table: "loads",
                column: "driver_id");

            migrationBuilder.CreateIndex(
                name: "ix_loads_truck_id",
                table: "loads",
                column: "truck_id");

            migrationBuilder.CreateIndex(
                name: "ix_addresses_zip_code_id",
                table: "addresses",
                column: "zip_code_id");

            // Link rows cascade from both sides: deleting an invoice or a shipment removes its
            // invoice_shipments rows. The same holds for the rental and work order link tables
            // below.
            migrationBuilder.AddForeignKey(
                name: "fk_invoice_shipments_invoice_invoice_id",
                table: "invoice_shipments",
                column: "invoice_id",
                principalTable: "invoice",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_invoice_shipments_shipments_shipment_id",
                table: "invoice_shipments",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_rental_shipments_shipments_shipment_id",
                table: "rental_shipments",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // If the rental_id type does not match rentals.id, this statement fails, and so does
            // the migration.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_shipments_rentals_rental_id",
                table: "rental_shipments",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_work_order_shipments_shipments_shipment_id",
                table: "work_order_shipments",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_work_order_shipments_work_order_work_order_id",
                table: "work_order_shipments",
                column: "work_order_id",
                principalTable: "work_order",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Restrict blocks deleting a shipment while log rows still point at it. Under Down,
            // dispatch logs instead cascade with their dispatch.
            migrationBuilder.AddForeignKey(
                name: "fk_shipment_logs_shipments_shipment_id",
                table: "shipment_logs",
                column: "shipment_id",
                principalTable: "shipments",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // No onDelete is given, so the builder's default NoAction applies: deleting an address
            // still used as a shipment's pickup or delivery address fails. The same holds for the
            // driver, vehicle and zip code keys below.
            migrationBuilder.AddForeignKey(
                name: "fk_shipments_addresses_delivery_address_id",
                table: "shipments",
                column: "delivery_address_id",
                principalTable: "addresses",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_shipments_addresses_pickup_address_id",
                table: "shipments",
                column: "pickup_address_id",
                principalTable: "addresses",
                principalColumn: "id");

            // Restrict: a load that still carries shipments cannot be deleted; its shipments must
            // first be moved to another load or have load_id cleared.
            migrationBuilder.AddForeignKey(
                name: "fk_shipments_loads_load_id",
                table: "shipments",
                column: "load_id",
                principalTable: "loads",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_loads_drivers_driver_id",
                table: "loads",
                column: "driver_id",
                principalTable: "drivers",
                principalColumn: "id");

            // truck_id points at vehicle, so any vehicle row can be set as a load's truck.
            migrationBuilder.AddForeignKey(
                name: "fk_loads_vehicle_truck_id",
                table: "loads",
                column: "truck_id",
                principalTable: "vehicle",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_addresses_zip_code_zip_code_id",
                table: "addresses",
                column: "zip_code_id",
                principalTable: "zip_code",
                principalColumn: "id");
        }

        /// <summary>
        /// Down drops the link tables and shipment_logs first, then shipments, then loads and
        /// addresses. Each table is removed before the tables it references, which lets the foreign
        /// keys added in Up go with it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "invoice_shipments");

            migrationBuilder.DropTable(
                name: "rental_shipments");

            migrationBuilder.DropTable(
                name: "work_order_shipments");

            migrationBuilder.DropTable(
                name: "shipment_logs");

            migrationBuilder.DropTable(
                name: "shipments");

            migrationBuilder.DropTable(
                name: "loads");

            migrationBuilder.DropTable(
                name: "addresses");

            // dispatches is recreated first because each table after it declares an inline foreign
            // key to it. number gets default 0, so existing inserts that omit it still succeed.
            migrationBuilder.CreateTable(
                name: "dispatches",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    number = table.Column<int>(type: "integer", nullable: false, defaultValue: 0)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatches", x => x.id);
                });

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
                    // The constraint is declared inside CreateTable here instead of by a later
                    // AddForeignKey call, so dispatches must already exist when this runs.
                    table.ForeignKey("fk_dispatch_logs_dispatches_dispatch_id", x => x.dispatch_id, "dispatches", "id", onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "invoice_dispatches",
                columns: table => new
                {
                    dispatch_id = table.Column<string>(type: "text", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key leads with dispatch_id, and no separate index on invoice_id is
                    // recreated, so lookups by invoice alone cannot use this key.
                    table.PrimaryKey("pk_invoice_dispatches", x => new { x.dispatch_id, x.invoice_id });
                    table.ForeignKey("fk_invoice_dispatches_dispatches_dispatch_id", x => x.dispatch_id, "dispatches", "id", onDelete: ReferentialAction.Cascade);
                    table.ForeignKey("fk_invoice_dispatches_invoice_invoice_id", x => x.invoice_id, "invoice", "id", onDelete: ReferentialAction.Cascade);
                });

            // One TableConstraints instance supplies the constraints callback for both remaining
            // tables. A method group can be passed only if its parameter type, CreateTableBuilder
            // of the column class, can be named, and an anonymous column type cannot be.
            var constraints = new TableConstraints();

            migrationBuilder.CreateTable(
                name: "rental_dispatches",
                columns: table => new RentalDispatchColumns<OperationBuilder<AddColumnOperation>, OperationBuilder<AddColumnOperation>>
                {
                    dispatch_id = table.Column<string>(type: "text", nullable: false),
                    rental_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: constraints.ConfigureRentalDispatches);

            migrationBuilder.CreateTable(
                name: "work_order_dispatches",
                columns: table => new WorkOrderDispatchColumns<OperationBuilder<AddColumnOperation>, OperationBuilder<AddColumnOperation>>
                {
                    dispatch_id = table.Column<string>(type: "text", nullable: false),
                    work_order_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: constraints.ConfigureWorkOrderDispatches);
        }

        /// <summary>The columns of rental_dispatches (their keys are set in <see cref="TableConstraints"/>).</summary>
        private sealed class RentalDispatchColumns<TDispatchId, TRentalId>
        {
            /// <summary>
            /// Each property is assigned once in Down by an object initializer. The type parameter
            /// lets the class hold the operation builder that table.Column returns, without tying
            /// the class to that type.
            /// </summary>
            public TDispatchId dispatch_id { get; set; }
            public TRentalId rental_id { get; set; }
        }

        /// <summary>The columns of work_order_dispatches.</summary>
        private sealed class WorkOrderDispatchColumns<TDispatchId, TWorkOrderId>
        {
            /// <summary>
            /// These property names become the column names of work_order_dispatches, so they must
            /// keep these exact snake_case spellings.
            /// </summary>
            public TDispatchId dispatch_id { get; set; }
            public TWorkOrderId work_order_id { get; set; }
        }
    }
}
