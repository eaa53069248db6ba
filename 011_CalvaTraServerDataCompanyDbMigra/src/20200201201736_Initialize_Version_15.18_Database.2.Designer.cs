using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "purchase_order_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false),
                    line_num = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_purchase_order_detail", x => new { x.id, x.line_num });
                });
        }
    }
}
