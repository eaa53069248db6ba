/*
 * Adds a customer-pickup flag to rentals and fills it from existing data, then creates a
 * truck-load table and a join table linking work orders to truck loads many-to-many. Up changes
 * the schema before running the data update that depends on it, and Down undoes everything in
 * reverse dependency order.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201127201259_Truck_Loads")]
    public partial class Truck_Loads : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable with a default of false, so every existing rental row gets a value
            // before the backfill below runs.
            migrationBuilder.AddColumn<bool>(
                name: "is_customer_pickup",
                table: "rentals",
                nullable: false,
                defaultValue: false);

            // Must run after the AddColumn above. Rows with this shipping customer id, or with no
            // shipping customer, become true, and all others keep the default false.
            migrationBuilder.Sql("UPDATE rentals SET is_customer_pickup = true WHERE shipping_customer_id = 'DEEMOE0' OR shipping_customer_id IS null;");

            migrationBuilder.CreateTable(
                name: "truck_loads",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    load_number = table.Column<int>(type: "integer", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The row_version column is marked as a row version, so EF Core treats it as a
                    // concurrency token.
                    table.PrimaryKey("pk_truck_loads", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "order_load_maps",
                columns: table => new
                {
                    work_order_id = table.Column<long>(type: "bigint", nullable: false),
                    truck_load_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets a work order map to many loads and a load to many
                    // work orders, but each pair only once.
                    table.PrimaryKey("pk_order_load_maps", x => new { x.work_order_id, x.truck_load_id });
                    // Cascade delete means deleting a truck load or work order also removes its
                    // map rows.
                    table.ForeignKey(
                        name: "fk_order_load_maps_truck_loads_truck_load_id",
                        column: x => x.truck_load_id,
                        principalTable: "truck_loads",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "fk_order_load_maps_work_order_work_order_id",
                        column: x => x.work_order_id,
                        principalTable: "work_order",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The primary key leads with work_order_id, so lookups by truck load need this
            // separate index.
            migrationBuilder.CreateIndex(
                name: "ix_order_load_maps_truck_load_id",
                table: "order_load_maps",
                column: "truck_load_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first because its foreign key references truck_loads.
            migrationBuilder.DropTable(
                name: "order_load_maps");

            migrationBuilder.DropTable(
                name: "truck_loads");

            migrationBuilder.DropColumn(
                name: "is_customer_pickup",
                table: "rentals");
        }
    }
}
