/*
 * An Entity Framework Core migration that adds four single-column indexes to the bill table, on
 * job_id, po_id, ship_to_code and vendor_id. Up creates them and Down drops them by the same
 * names. The attributes bind it to CompanyDbContext and give the id that orders it among the
 * migrations.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220526215747_Add_Bills_Indices")]
    public partial class Add_Bills_Indices : Migration
    {
        protected override void Up(
            MigrationBuilder migrationBuilder
        )
        {
            // No unique flag is passed, so each index is non-unique and duplicate values in a
            // column stay allowed.
            migrationBuilder.CreateIndex(
                name: "ix_bill_job_id",
                table: "bill",
                column: "job_id"
            );

            migrationBuilder.CreateIndex(
                name: "ix_bill_po_id",
                table: "bill",
                column: "po_id"
            );

            migrationBuilder.CreateIndex(
                name: "ix_bill_ship_to_code",
                table: "bill",
                column: "ship_to_code"
            );

            migrationBuilder.CreateIndex(
                name: "ix_bill_vendor_id",
                table: "bill",
                column: "vendor_id"
            );
        }

        /// <summary>
        /// Each name and table here must match the ones given in Up, or rollback would target
        /// indexes that do not exist.
        /// </summary>
        protected override void Down(
            MigrationBuilder migrationBuilder
        )
        {
            migrationBuilder.DropIndex("ix_bill_job_id", "bill");

            migrationBuilder.DropIndex("ix_bill_po_id", "bill");

            migrationBuilder.DropIndex("ix_bill_ship_to_code", "bill");

            migrationBuilder.DropIndex("ix_bill_vendor_id", "bill");
        }
    }
}
