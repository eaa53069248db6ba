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
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The "item" and "rentals" tables must already exist before this runs, or the foreign
            // keys cannot be created. company_id gets no foreign key or index here.
            migrationBuilder.CreateTable(
                name: "rental_item_logs",
                columns: table => new
                {
                    id = table.Column<string>(nullable: false),
                    created_date = table.Column<DateTime>(nullable: false),
                    active = table.Column<bool>(nullable: false),
                    updated_date = table.Column<DateTime>(nullable: false),
                    is_dirty = table.Column<byte[]>(rowVersion: true, nullable: true),
                    image_url = table.Column<string>(nullable: true),
                    rent = table.Column<decimal>(nullable: false),
                    is_featured = table.Column<bool>(nullable: false),
                    is_available = table.Column<bool>(nullable: false),
                    description = table.Column<string>(nullable: true),
                    max_tenants = table.Column<int>(nullable: true),
                    security_deposit = table.Column<decimal>(nullable: false),
                    type = table.Column<string>(nullable: true),
                    parking_spaces = table.Column<int>(nullable: true),
                    item_id = table.Column<string>(nullable: true),
                    rental_id = table.Column<string>(nullable: true),
                    company_id = table.Column<int>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_item_logs", x => x.id);
                    // Restrict means deleting an item that still has log rows fails; those rows
                    // must be removed or unlinked first. The item and rental links are nullable,
                    // so a log row may point to neither.
                    table.ForeignKey(
                        name: "fk_rental_item_logs_item_item_id",
                        column: x => x.item_id,
                        principalTable: "item",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_rental_item_logs_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // The indexes need the table to exist, so they come after CreateTable.
            migrationBuilder.CreateIndex(
                name: "ix_rental_item_logs_item_id",
                table: "rental_item_logs",
                column: "item_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_item_logs_rental_id",
                table: "rental_item_logs",
                column: "rental_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its keys and indexes, and every log row is lost.
            migrationBuilder.DropTable(
                name: "rental_item_logs");
        }
    }
}
