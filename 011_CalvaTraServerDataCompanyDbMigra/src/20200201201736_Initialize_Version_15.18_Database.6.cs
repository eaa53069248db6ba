using Microsoft.EntityFrameworkCore.Migrations;

// ReSharper disable MissingBlankLines

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    /// <summary>
    /// Migration to initialize the database at the 15.18 version
    /// </summary>
    public partial class Initialize_Version_1518_Database : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each (id, line_num) pair must be unique and non-null, or adding the key fails on
            // existing rows.
            migrationBuilder.AddPrimaryKey(
                name: "pk_time_card_detail",
                table: "time_card_detail",
                columns: new[] { "id", "line_num" });
        }
    }
}
