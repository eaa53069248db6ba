/*
 * Reshapes the report_logs table: Up deletes every row and replaces the user_id column with two
 * string columns, cram_id and username, while Down swaps the columns back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200323135559_Expand_Report_Logs")]
    public partial class Expand_Report_Logs : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            //Here we are just clearing the lastest logs because I switched the user id type to string
            migrationBuilder.Sql("DELETE FROM report_logs;");

            migrationBuilder.DropColumn("user_id", "report_logs");

            // These string columns are added without a default, so they must come after the
            // DELETE, which leaves the table empty.
            migrationBuilder.AddColumn<string>("cram_id", "report_logs");
            migrationBuilder.AddColumn<string>("username", "report_logs");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn("cram_id", "report_logs");
            migrationBuilder.DropColumn("username", "report_logs");

            // The empty-string default lets this non-null column be added over any rows present at
            // that point. Rows deleted by Up are not restored.
            migrationBuilder.AddColumn<string>("user_id", "report_logs", "text", nullable: false, defaultValue: "");
        }
    }
}
