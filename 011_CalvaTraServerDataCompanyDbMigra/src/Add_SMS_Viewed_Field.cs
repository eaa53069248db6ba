/*
 * EF Core migration that adds a non-nullable boolean was_viewed column to the sms_messages table
 * in Up, and drops it again in Down on rollback.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200303185222_Add_SMS_Viewed_Field")]
    public partial class Add_SMS_Viewed_Field : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills the new non-nullable column, so rows already in sms_messages
            // start as not viewed.
            migrationBuilder.AddColumn<bool>(
                name: "was_viewed",
                table: "sms_messages",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses every viewed flag stored since Up ran.
            migrationBuilder.DropColumn(
                name: "was_viewed",
                table: "sms_messages");
        }
    }
}
