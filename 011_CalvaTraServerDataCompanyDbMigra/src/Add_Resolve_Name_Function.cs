/*
 * Adds a PostgreSQL function that reorders comma-separated names, then indexes
 * rental_details.item_id and links it to item.id with a restricting foreign key; Down removes the
 * key and the index.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

using CalvaTra.Server.Data.CompanyDb.Repositories;

#nullable disable

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200227171441_Add_Resolve_Name_Function")]
    public partial class Add_Resolve_Name_Function : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Swaps the comma-separated parts, so 'Doe, John' gives 'John Doe'; with no comma,
            // part two is empty and the outer TRIM leaves 'Doe'. STRICT makes a null input return
            // null.
            migrationBuilder.Sql("CREATE OR REPLACE FUNCTION public.resolve_name(name text) RETURNS text LANGUAGE 'sql' IMMUTABLE STRICT AS $BODY$ SELECT TRIM(TRIM(SPLIT_PART(name, ',', 2)) || ' ' || TRIM(SPLIT_PART(name, ',', 1))); $BODY$;");
            migrationBuilder.CreateIndex("ix_rental_details_item_id", "rental_details", "item_id");
            migrationBuilder.AddForeignKey("fk_rental_details_item_item_id", "rental_details", "item_id", "item", principalColumn: "id", onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes the steps of Up in reverse order.
            migrationBuilder.DropForeignKey("fk_rental_details_item_item_id", "rental_details");
            migrationBuilder.DropIndex("ix_rental_details_item_id", "rental_details");
        }
    }
}
