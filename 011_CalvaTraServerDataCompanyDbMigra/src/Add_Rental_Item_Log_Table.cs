/*
 * Defines a database migration for Entity Framework Core. Up creates the rental_item_logs table,
 * with one foreign key to item and one to rentals, then indexes both key columns. Down undoes this
 * by dropping the table. The row_version column is marked as a row version for concurrency checks,
 * and the added and updated columns store timestamps without a time zone.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200218202635_Add_Rental_Item_Log_Table")]
    public partial class Add_Rental_Item_Log_Table : Migration
    {
        /// <summary>
        /// The table is created before its indexes because CreateIndex needs the table to exist.
        /// Only id, hours, miles, is_clean, is_tank_full, added and updated are non-nullable, so a
        /// log row can exist without an item, a rental or a status.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The "item" and "rentals" tables must already exist before this runs, or the foreign
            // keys cannot be created.
            migrationBuilder.CreateTable(
                name: "rental_item_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    condition = table.Column<string>(type: "text", nullable: true),
                    hours = table.Column<decimal>(type: "numeric", nullable: false),
                    is_clean = table.Column<bool>(type: "boolean", nullable: false),
                    is_tank_full = table.Column<bool>(type: "boolean", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    log_type = table.Column<int>(type: "integer", nullable: true),
                    miles = table.Column<decimal>(type: "numeric", nullable: false),
                    maintenance_notes = table.Column<string>(type: "text", nullable: true),
                    maintenance_priority = table.Column<int>(type: "integer", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<int>(type: "integer", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_item_logs", x => x.id);
                    // No onDelete is passed, so the migration builder's default of NoAction
                    // applies, and deleting an item that logs still reference fails.
                    table.ForeignKey(
                        name: "fk_rental_item_logs_item_item_id",
                        column: x => x.item_id,
                        principalTable: "item",
                        principalColumn: "id");
                    // Restrict blocks deleting a rental while any log row points to it.
                    table.ForeignKey(
                        name: "fk_rental_item_logs_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Speeds up finding the logs for one item, and the foreign key checks made when items
            // are deleted.
            migrationBuilder.CreateIndex(
                name: "ix_rental_item_logs_item_id",
                table: "rental_item_logs",
                column: "item_id");

            // Gives the same lookup and delete-check support for rental_id.
            migrationBuilder.CreateIndex(
                name: "ix_rental_item_logs_rental_id",
                table: "rental_item_logs",
                column: "rental_id");
        }

        /// <summary>
        /// Dropping the table also removes its keys and indexes, so no separate DropIndex or
        /// DropForeignKey calls are needed.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "rental_item_logs");
        }
    }
}
