using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200201201736_Initialize_Version_15.18_Database")]
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ledger_transaction_detail",
                columns: table => new
                {
                    id = table.Column<Guid>(nullable: false),
                    line_num = table.Column<int>(nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "material_detail",
                columns: table => new
                {
                    id = table.Column<Guid>(nullable: false),
                    line_num = table.Column<int>(nullable: false),
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_material_detail", x => new { x.id, x.line_num });
                });
        }
    }
}
