/*
 * Entity Framework Core migration for the company database context that reuses an existing column
 * of system_setup as report_stylesheet_id and adds two tables, report_logs and report_stylesheets.
 * Up renames the column before creating the tables, and Down undoes each step in reverse order.
 * Both tables have a text primary key, added and updated timestamps, and a row_version column
 * marked as a row version.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200321211159_Add_Report_Stylesheets_and_Logs")]
    public partial class Add_Report_Stylesheets_and_Logs : Migration
    {
        /// <summary>
        /// Renaming keeps the column's existing values and type, so any data already stored under
        /// field179 stays in system_setup as report_stylesheet_id.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            //Rename temporary field
            migrationBuilder.RenameColumn(
                name: "field179",
                table: "system_setup",
                newName: "report_stylesheet_id");

            //Report Logs
            migrationBuilder.CreateTable(
                name: "report_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    parameters = table.Column<string>(type: "text", nullable: true),
                    report_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // Only id, added, updated and user_id are non-nullable, so each log row needs
                    // a user_id, while its parameters, report_id, name and notes may be null.
                    table.PrimaryKey("pk_report_logs", x => x.id);
                });

            //Report Stylesheets
            migrationBuilder.CreateTable(
                name: "report_stylesheets",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    styles = table.Column<byte[]>(type: "bytea", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // Styles are held as raw bytes in a nullable bytea column; neither table
                    // declares a foreign key, so nothing links it to
                    // system_setup.report_stylesheet_id.
                    table.PrimaryKey("pk_report_stylesheets", x => x.id);
                });
        }

        /// <summary>
        /// Dropping the two tables deletes all their rows, while renaming the column back to
        /// field179 keeps whatever values it holds.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            //Report Logs
            migrationBuilder.DropTable(
                name: "report_logs");

            //Report Stylesheets
            migrationBuilder.DropTable(
                name: "report_stylesheets");

            //Rename temporary field
            migrationBuilder.RenameColumn(
                name: "report_stylesheet_id",
                table: "system_setup",
                newName: "field179");
        }
    }
}
