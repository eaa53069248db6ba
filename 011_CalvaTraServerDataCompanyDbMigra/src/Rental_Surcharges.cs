/*
 * An EF Core migration that adds the rental_surcharges table, linking an optional item and an
 * optional rental to a decimal charge, with timestamps and a byte array row version. Up creates
 * the table, its keys and one index per foreign key column; Down drops the table again.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    /// <summary>
    /// These attributes bind the migration to CompanyDbContext and give the id under which the
    /// migrations history records it.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200324190503_Rental_Surcharges")]
    public class Rental_Surcharges : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "rental_surcharges",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    charge = table.Column<decimal>(type: "numeric", nullable: false, defaultValue: 0m)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_surcharges", x => x.id);
                    // No onDelete is given here, so this key takes the method's default action,
                    // unlike the rental key below.
                    table.ForeignKey(
                        name: "fk_rental_surcharges_item_item_id",
                        column: x => x.item_id,
                        principalTable: "item",
                        principalColumn: "id");
                    // Restrict blocks deleting a rental while surcharges still point at it.
                    table.ForeignKey(
                        name: "fk_rental_surcharges_rentals_rental_id",
                        column: x => x.rental_id,
                        principalTable: "rentals",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexing both foreign key columns speeds joins and the key checks made when items or
            // rentals change.
            migrationBuilder.CreateIndex(
                name: "ix_rental_surcharges_item_id",
                table: "rental_surcharges",
                column: "item_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_surcharges_rental_id",
                table: "rental_surcharges",
                column: "rental_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table takes its keys and indexes with it, so Down needs no separate
            // drop calls.
            migrationBuilder.DropTable(
            name: "rental_surcharges");
        }
    }
}
