/*
 * Creates the item_log_images table in the company database, where each row holds a binary image
 * optionally tied to a row of rental_item_logs, plus an index on that link; Down drops the table
 * again.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201210160640_Rental_Log_Images")]
    public partial class Rental_Log_Images : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Types are PostgreSQL ones: image bytes are kept in the row as bytea, and timestamps
            // carry no time zone. Both log_id and image may be null, so an image row can exist
            // without a log.
            migrationBuilder.CreateTable(
                name: "item_log_images",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    log_id = table.Column<string>(type: "text", nullable: true),
                    image = table.Column<byte[]>(type: "bytea", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_log_images", x => x.id);
                    // A null log_id passes this key; any non-null value must match an existing
                    // rental_item_logs id.
                    table.ForeignKey(
                        name: "fk_item_log_images_rental_item_logs_log_id",
                        column: x => x.log_id,
                        principalTable: "rental_item_logs",
                        principalColumn: "id");
                });

            // Indexes log_id so images can be looked up by their log.
            migrationBuilder.CreateIndex(
                name: "ix_item_log_images_log_id",
                table: "item_log_images",
                column: "log_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its index, its key and every stored image.
            migrationBuilder.DropTable(
                name: "item_log_images");
        }
    }
}
