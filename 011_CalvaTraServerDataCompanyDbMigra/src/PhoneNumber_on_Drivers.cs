/*
 * Adds a nullable text column phone_number to the drivers table when applied, and drops it when
 * rolled back.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210304182059_PhoneNumber_on_Drivers")]
    public partial class PhoneNumber_on_Drivers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing driver rows take null and need no default value.
            migrationBuilder.AddColumn<string>(
                "phone_number",
                "drivers",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rollback discards any stored phone numbers.
            migrationBuilder.DropColumn(
                "phone_number",
                "drivers");
        }
    }
}
