using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Dispatches : Migration
    {
        /// <summary>
        /// Reverts this migration by dropping its tables in dependency order: the log, date and
        /// link tables go first, so nothing depends on "dispatches" when it is dropped.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "dispatch_logs");

            migrationBuilder.DropTable(
                name: "invoice_dates");

            migrationBuilder.DropTable(
                name: "invoice_dispatches");

            migrationBuilder.DropTable(
                name: "rental_dates");

            migrationBuilder.DropTable(
                name: "rental_dispatches");

            migrationBuilder.DropTable(
                name: "work_order_dates");

            migrationBuilder.DropTable(
                name: "work_order_dispatches");

            // Keep this last; dropping it while dependent tables still exist would fail.
            migrationBuilder.DropTable(
                name: "dispatches");
        }
    }
}
