/*
 * An Entity Framework Core migration that adds an index on bill_detail.item_id and removes it
 * again on rollback.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210909181734_Add_Bill_Detail_Item_Index")]
    public partial class Add_Bill_Detail_Item_Index : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Npgsql IndexInclude annotation adds id as a non-key INCLUDE column, so a query
            // filtering by item_id can read id from the index alone.
            migrationBuilder.CreateIndex(
                name: "ix_bill_detail_item_id",
                table: "bill_detail",
                column: "item_id")
                .Annotation("Npgsql:IndexInclude", new[] { "id" });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index name must match the one created in Up.
            migrationBuilder.DropIndex(
                name: "ix_bill_detail_item_id",
                table: "bill_detail");
        }
    }
}
