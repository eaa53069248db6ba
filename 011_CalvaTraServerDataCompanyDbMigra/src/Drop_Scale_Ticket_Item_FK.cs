/*
 * Schema migration that removes the link from scale_ticket.item_id to the item table by dropping
 * its foreign key and index, and restores both on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    using CalvaTra.Server.Data.CompanyDb.Repositories;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210825181708_Drop_Scale_Ticket_Item_FK")]
    public partial class Drop_Scale_Ticket_Item_FK : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped before its index, the reverse of the order in which Down
            // rebuilds them.
            migrationBuilder.DropForeignKey(name: "fk_scale_ticket_item_item_id", table: "scale_ticket");
            migrationBuilder.DropIndex(name: "ix_scale_ticket_item_id", table: "scale_ticket");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex(name: "ix_scale_ticket_item_id", table: "scale_ticket",
                column: "item_id");

            // Restrict makes the database refuse to delete an item row while any scale ticket
            // still points at it.
            migrationBuilder.AddForeignKey(name: "fk_scale_ticket_item_item_id", table: "scale_ticket",
                column: "item_id", principalTable: "item", principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
