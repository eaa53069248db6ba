/*
 * Schema migration that renames the gl_account table's available0 column to cash_flow_type, with
 * Down restoring the old name.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200507150417_Rename_Available0_to_CashFlowType")]
    public partial class Rename_Available0_to_CashFlowType : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Positional arguments are column, table, new name; only the name changes, so stored
            // values are kept.
            migrationBuilder.RenameColumn("available0", "gl_account", "cash_flow_type");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Exact inverse of Up.
            migrationBuilder.RenameColumn("cash_flow_type", "gl_account", "available0");
        }
    }
}
