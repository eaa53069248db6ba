using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "job_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false),
                    line_num = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // The key is the pair, so one id can hold many lines; inserting an id and
                    // line_num pair that already exists fails.
                    table.PrimaryKey("pk_job_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_a_transaction_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false),
                    line_num = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // Same composite key as job_detail: a line_num only has to be unique within
                    // its id.
                    table.PrimaryKey("pk_ledger_a_transaction_detail", x => new { x.id, x.line_num });
                });
        }
    }
}
