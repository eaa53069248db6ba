using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200201201736_Initialize_Version_15.18_Database")]
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema is created only if absent, so an existing thirdparty schema does not fail
            // the migration.
            migrationBuilder.EnsureSchema(
                name: "thirdparty");

            // No schema is given, so this table lands in the default schema, not thirdparty.
            // Besides the key, only balance and is_armageddon are non-null, so every insert must
            // supply them. The col1 to col5 columns reject values longer than 50 characters.
            migrationBuilder.CreateTable(
                name: "ledger_detail",
                columns: table => new
                {
                    id = table.Column<long>(nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn)
                        .Annotation("_Abp_SaveStrategy", "Sequence"),
                    line_num = table.Column<int>(nullable: false),
                    instantiate_date = table.Column<DateTime>(nullable: true),
                    has_project_dimensions = table.Column<bool>(nullable: true),
                    tran_num = table.Column<long>(nullable: true),
                    gl_acct_code_id = table.Column<long>(nullable: true),
                    gl_parent_acct_code_id = table.Column<long>(nullable: true),
                    descript = table.Column<string>(nullable: true),
                    debits_sc = table.Column<decimal>(type: "money", nullable: true),
                    credits_sc = table.Column<decimal>(type: "money", nullable: true),
                    debits_tc = table.Column<decimal>(type: "money", nullable: true),
                    credits_tc = table.Column<decimal>(type: "money", nullable: true),
                    debits_cc = table.Column<decimal>(type: "money", nullable: true),
                    credits_cc = table.Column<decimal>(type: "money", nullable: true),
                    balance = table.Column<decimal>(type: "money", nullable: false),
                    col1 = table.Column<string>(maxLength: 50, nullable: true),
                    col2 = table.Column<string>(maxLength: 50, nullable: true),
                    col3 = table.Column<string>(maxLength: 50, nullable: true),
                    col4 = table.Column<string>(maxLength: 50, nullable: true),
                    col5 = table.Column<string>(maxLength: 50, nullable: true),
                    is_armageddon = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    // The key is the pair (id, line_num), so one id may carry several lines. Since
                    // the identity is by default, inserts may supply their own id to group lines,
                    // and only the pair must be unique.
                    table.PrimaryKey("pk_ledger_detail", x => new { x.id, x.line_num });
                });
        }
    }
}
