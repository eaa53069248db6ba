using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A serial id draws a new sequence value only when the insert omits id, so further
            // lines of one record must pass that record's id explicitly.
            migrationBuilder.CreateTable(
                name: "deposit_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy",
                            NpgsqlValueGenerationStrategy.SerialColumn),
                    line_num = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // The key is the pair, so one id may repeat across lines, but inserting an
                    // existing (id, line_num) pair fails.
                    table.PrimaryKey("pk_deposit_detail", x => new {x.id, x.line_num});
                });
            migrationBuilder.CreateTable(
                name: "employee_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy",
                            NpgsqlValueGenerationStrategy.SerialColumn),
                    line_num = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employee_detail", x => new {x.id, x.line_num});
                });
        }
    }
}
