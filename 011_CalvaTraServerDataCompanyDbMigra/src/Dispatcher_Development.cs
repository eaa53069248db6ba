using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210902121405_Dispatcher_Development")]
    public partial class Dispatcher_Development : Migration
    {
        /// <summary>
        /// Reverts this migration; dropping these tables and the column discards the data they
        /// hold.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "dispatcher_pin_configurations");

            migrationBuilder.DropTable(
                name: "invoice_attributes");

            migrationBuilder.DropTable(
                name: "load_logs");

            migrationBuilder.DropTable(
                name: "work_order_attributes");

            // Colours and icons are dropped after pin configurations; keep that order if
            // configurations reference them by foreign key.
            migrationBuilder.DropTable(
                name: "dispatcher_pin_colors");

            migrationBuilder.DropTable(
                name: "dispatcher_pin_icons");

            migrationBuilder.DropColumn(
                name: "date",
                table: "shipments");
        }
    }
}
