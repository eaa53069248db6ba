/*
 * Adds driver and vehicle records to the company database and lets each truck load reference one
 * of each, using EF Core migrations against PostgreSQL column types. Up first adds two nullable
 * text columns to truck_loads, then creates the drivers and vehicle tables, then indexes those
 * columns and adds foreign keys to the new tables' ids. Down undoes these changes, removing the
 * foreign keys before the tables they point at.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

// ReSharper disable once CheckNamespace
namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210226162830_Vehicles_and_Drivers")]
    public partial class Vehicles_and_Drivers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing truck_loads rows get null here and satisfy the
            // foreign key added below without needing a driver.
            migrationBuilder.AddColumn<string>(
                name: "driver_id",
                table: "truck_loads",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "truck_id",
                table: "truck_loads",
                nullable: true);

            // The key is text, so ids come from the application rather than a database sequence;
            // added and updated are stored as timestamp without time zone, with no offset.
            migrationBuilder.CreateTable(
                name: "drivers",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_drivers", x => x.id);
                });

            // Same shared columns as drivers, plus vin, make, model and a non-null integer year.
            migrationBuilder.CreateTable(
                name: "vehicle",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    vin = table.Column<string>(type: "text", nullable: true),
                    year = table.Column<int>(type: "integer", nullable: false),
                    make = table.Column<string>(type: "text", nullable: true),
                    model = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vehicle", x => x.id);
                });

            // One non-unique index per new reference column, so many loads may share the same
            // driver or truck.
            migrationBuilder.CreateIndex(
                name: "ix_truck_loads_driver_id",
                table: "truck_loads",
                column: "driver_id");

            migrationBuilder.CreateIndex(
                name: "ix_truck_loads_truck_id",
                table: "truck_loads",
                column: "truck_id");

            // The foreign keys come after both tables exist because they need the referenced id
            // columns; Restrict means deleting a driver or vehicle still referenced by any load is
            // refused rather than cascading.
            migrationBuilder.AddForeignKey(
                name: "fk_truck_loads_drivers_driver_id",
                table: "truck_loads",
                column: "driver_id",
                principalTable: "drivers",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_truck_loads_vehicle_truck_id",
                table: "truck_loads",
                column: "truck_id",
                principalTable: "vehicle",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Runs the reverse of Up, removing both references, both tables, both indexes and both
        /// columns.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys go first because drivers and vehicle cannot be dropped while
            // truck_loads still references them.
            migrationBuilder.DropForeignKey(
                name: "fk_truck_loads_drivers_driver_id",
                table: "truck_loads");

            migrationBuilder.DropForeignKey(
                name: "fk_truck_loads_vehicle_truck_id",
                table: "truck_loads");

            migrationBuilder.DropTable(
                name: "drivers");

            migrationBuilder.DropTable(
                name: "vehicle");

            migrationBuilder.DropIndex(
                name: "ix_truck_loads_driver_id",
                table: "truck_loads");

            migrationBuilder.DropIndex(
                name: "ix_truck_loads_truck_id",
                table: "truck_loads");

            // The columns are dropped last, after their indexes and foreign keys are gone,
            // returning truck_loads to its shape before Up.
            migrationBuilder.DropColumn(
                name: "driver_id",
                table: "truck_loads");

            migrationBuilder.DropColumn(
                name: "truck_id",
                table: "truck_loads");
        }
    }
}
