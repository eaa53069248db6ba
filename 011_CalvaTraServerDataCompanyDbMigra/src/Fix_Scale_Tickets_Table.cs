/*
 * An Entity Framework Core migration for the PostgreSQL company database that renames the
 * scale_tickets table to scale_ticket and cuts its links to other tables. Up drops four foreign
 * keys, the primary key, three indexes and the credit_card_transaction_id column, renames the
 * table and its item index, then puts back the primary key and only the item foreign key. Down
 * replays these steps in near-mirror order, re-adding the column and rebuilding all three indexes
 * and all four foreign keys under the plural names.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210823131442_Fix_Scale_Tickets_Table")]
    public partial class Fix_Scale_Tickets_Table : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The credit card transaction, customer and vendor links are removed for good; only
            // the item link is restored at the end of Up.
            migrationBuilder.DropForeignKey(
                name: "fk_scale_tickets_credit_card_transaction_credit_card_transacti",
                table: "scale_tickets");

            migrationBuilder.DropForeignKey(
                name: "fk_scale_tickets_customer_customer_id",
                table: "scale_tickets");

            migrationBuilder.DropForeignKey(
                name: "fk_scale_tickets_item_item_id",
                table: "scale_tickets");

            migrationBuilder.DropForeignKey(
                name: "fk_scale_tickets_vendor_vendor_id",
                table: "scale_tickets");

            // Renaming a PostgreSQL table keeps its constraint names, so the key is dropped here
            // and re-added on the same id column under the singular name.
            migrationBuilder.DropPrimaryKey(
                name: "pk_scale_tickets",
                table: "scale_tickets");

            migrationBuilder.DropIndex(
                name: "ix_scale_tickets_credit_card_transaction_id",
                table: "scale_tickets");

            // Only the indexes go here; the customer_id and vendor_id columns themselves stay,
            // which is what lets Down rebuild these indexes without re-adding any columns.
            migrationBuilder.DropIndex(
                name: "ix_scale_tickets_customer_id",
                table: "scale_tickets");

            migrationBuilder.DropIndex(
                name: "ix_scale_tickets_vendor_id",
                table: "scale_tickets");

            // Any values in this column are discarded and cannot be recovered by Down.
            migrationBuilder.DropColumn(
                name: "credit_card_transaction_id",
                table: "scale_tickets");

            migrationBuilder.RenameTable(
                name: "scale_tickets",
                newName: "scale_ticket");

            // The table rename leaves this index with its old name, so it is renamed explicitly;
            // it refers to the new table name because it runs after RenameTable.
            migrationBuilder.RenameIndex(
                name: "ix_scale_tickets_item_id",
                table: "scale_ticket",
                newName: "ix_scale_ticket_item_id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_scale_ticket",
                table: "scale_ticket",
                column: "id");

            // Restrict blocks deleting an item row while any scale ticket still points at it.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_ticket_item_item_id",
                table: "scale_ticket",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down first removes the singular-named item key and primary key, then renames the
            // table back, so every later step here targets scale_tickets.
            migrationBuilder.DropForeignKey(
                name: "fk_scale_ticket_item_item_id",
                table: "scale_ticket");

            migrationBuilder.DropPrimaryKey(
                name: "pk_scale_ticket",
                table: "scale_ticket");

            migrationBuilder.RenameTable(
                name: "scale_ticket",
                newName: "scale_tickets");

            migrationBuilder.RenameIndex(
                name: "ix_scale_ticket_item_id",
                table: "scale_tickets",
                newName: "ix_scale_tickets_item_id");

            // The column returns as a nullable bigint, so existing rows get null in place of the
            // values Up dropped.
            migrationBuilder.AddColumn<long>(
                name: "credit_card_transaction_id",
                table: "scale_tickets",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddPrimaryKey(
                name: "pk_scale_tickets",
                table: "scale_tickets",
                column: "id");

            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_credit_card_transaction_id",
                table: "scale_tickets",
                column: "credit_card_transaction_id");

            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_customer_id",
                table: "scale_tickets",
                column: "customer_id");

            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_vendor_id",
                table: "scale_tickets",
                column: "vendor_id");

            // The foreign keys are added last, once the column they use and their supporting
            // indexes exist again.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_credit_card_transaction_credit_card_transacti",
                table: "scale_tickets",
                column: "credit_card_transaction_id",
                principalTable: "credit_card_transaction",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_customer_customer_id",
                table: "scale_tickets",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_item_item_id",
                table: "scale_tickets",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_vendor_vendor_id",
                table: "scale_tickets",
                column: "vendor_id",
                principalTable: "vendor",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
