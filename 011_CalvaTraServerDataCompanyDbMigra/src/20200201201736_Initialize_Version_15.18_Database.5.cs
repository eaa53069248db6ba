using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both tables default line_num to generate_line_id(), which must exist before this
            // runs. The id column is GENERATED ALWAYS, so an insert that supplies id fails without
            // OVERRIDING SYSTEM VALUE.
            migrationBuilder.CreateTable(
                name: "shipping_charges_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityAlwaysColumn),
                    line_num = table.Column<int>(nullable: false, defaultValueSql: "\"generate_line_id\"()"),
                },
                constraints: table =>
                {
                    // The key is the pair: one id may repeat across lines, but each (id, line_num)
                    // must be unique.
                    table.PrimaryKey("pk_shipping_charges_detail", x => new { x.id, x.line_num });
                });

            migrationBuilder.CreateTable(
                name: "stock_adjustment_detail",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityAlwaysColumn),
                    line_num = table.Column<int>(nullable: false, defaultValueSql: "\"generate_line_id\"()"),
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_stock_adjustment_detail", x => new { x.id, x.line_num });
                });
        }
    }
}
