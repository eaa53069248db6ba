using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200201201736_Initialize_Version_15.18_Database")]
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ledger_b_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.SerialColumn),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    date_start = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    date_end = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    number_of_months = table.Column<decimal>(type: "numeric(15,6)", nullable: true),
                    period_factor = table.Column<decimal>(type: "numeric(15,2)", nullable: false),
                    sku_text = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: true),
                    period_text = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    sku_amount = table.Column<decimal>(type: "numeric(15,4)", nullable: false),
                    sku_quantity = table.Column<int>(type: "integer", nullable: false),
                    sku_amount_total = table.Column<decimal>(type: "numeric(15,4)", nullable: false),
                    sub_total = table.Column<decimal>(type: "numeric(15,4)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_b_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_c_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.SerialColumn),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    date_start = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    date_end = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    number_of_months = table.Column<decimal>(type: "numeric(15,6)", nullable: true),
                    period_factor = table.Column<decimal>(type: "numeric(15,2)", nullable: false),
                    sku_text = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: true),
                    period_text = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    sku_amount = table.Column<decimal>(type: "numeric(15,4)", nullable: false),
                    sku_quantity = table.Column<int>(type: "integer", nullable: false),
                    sku_amount_total = table.Column<decimal>(type: "numeric(15,4)", nullable: false),
                    sub_total = table.Column<decimal>(type: "numeric(15,4)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_c_transaction_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "ledger_d_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.SerialColumn),
                    line_num = table.Column<int>(type: "integer", nullable: false),
                    date_start = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    date_end = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    number_of_months = table.Column<decimal>(type: "numeric(15,6)", nullable: true),
                    period_factor = table.Column<decimal>(type: "numeric(15,2)", nullable: false),
                    sku_text = table.Column<string>(type: "character varying(1024)", maxLength: 1024, nullable: true),
                    period_text = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    sku_amount = table.Column<decimal>(type: "numeric(15,4)", nullable: false),
                    sku_quantity = table.Column<int>(type: "integer", nullable: false),
                    sku_amount_total = table.Column<decimal>(type: "numeric(15,4)", nullable: false),
                    sub_total = table.Column<decimal>(type: "numeric(15,4)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_ledger_d_transaction_detail", x => new { x.id, x.line_num });
                });
        }
    }
}
