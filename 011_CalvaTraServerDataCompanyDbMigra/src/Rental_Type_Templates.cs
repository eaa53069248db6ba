using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201105213637_Rental_Type_Templates")]
    public partial class Rental_Type_Templates : Migration
    {
        /// <summary>
        /// Reverses this migration. Dropping these tables and columns deletes whatever data they
        /// hold, and it cannot be restored by applying the migration again.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "email_accounts");

            migrationBuilder.DropTable(
                name: "email_attachments");

            migrationBuilder.DropTable(
                name: "rental_type_templates");

            migrationBuilder.DropTable(
                name: "emails");

            migrationBuilder.DropTable(
                name: "report_snapshots");

            migrationBuilder.DropColumn(
                name: "hours_allowed",
                table: "rentals");

            migrationBuilder.DropColumn(
                name: "overage_charge",
                table: "rental_details");

            // Existing integer day counts become text, and null values stay null.
            migrationBuilder.AlterColumn<string>(
                name: "days",
                table: "rentals",
                type: "text",
                nullable: true,
                oldClrType: typeof(int),
                oldNullable: true);
        }
    }
}
