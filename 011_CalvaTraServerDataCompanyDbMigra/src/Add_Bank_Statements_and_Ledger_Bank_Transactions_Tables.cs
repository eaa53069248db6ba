using System;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    using Repositories;

    // Its id puts it before Migrate_Closeouts, which fills ledger_bank_transactions
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210408145000_Add_Bank_Statements_and_Ledger_Bank_Transactions_Tables")]
    public partial class Add_Bank_Statements_and_Ledger_Bank_Transactions_Tables : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ledger_bank_transactions",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    ledger = table.Column<int>(type: "integer", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    bank_statement_id = table.Column<long>(type: "bigint", nullable: true),
                    ledger_type = table.Column<string>(type: "text", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    paycheck_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_bank_transactions", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "bank_statements",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    start_balance = table.Column<decimal>(type: "numeric", nullable: false),
                    end_balance = table.Column<decimal>(type: "numeric", nullable: false),
                    debits = table.Column<decimal>(type: "numeric", nullable: false),
                    credits = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_bank_statements", x => x.id);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ledger_bank_transactions");

            migrationBuilder.DropTable(
                name: "bank_statements");
        }
    }
}
