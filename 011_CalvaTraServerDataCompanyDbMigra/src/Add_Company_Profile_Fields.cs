/*
 * Extends the system_setup table with company profile fields: two nullable bytea image columns and
 * three nullable text columns. Existing rows are then backfilled with a short name and initials
 * derived from their name, and Down removes all five columns again.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using NetTopologySuite.Geometries;

using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

using CalvaTra.Server.Data.CompanyDb.Repositories;

#nullable disable

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220131212518_Add_Company_Profile_Fields")]
    public partial class Add_Company_Profile_Fields : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every new column is nullable, so existing rows stay valid without a default until
            // the backfill below runs.
            migrationBuilder.AddColumn<byte[]>(
                name: "icon",
                table: "system_setup",
                type: "bytea",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "icon_file_name",
                table: "system_setup",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "initials",
                table: "system_setup",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "logo",
                table: "system_setup",
                type: "bytea",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "short_name",
                table: "system_setup",
                type: "text",
                nullable: true);

            // The short name copies name. Initials concatenate each non-digit found at a word
            // boundary, skipping words "the" and "of" in any case. Boundaries also fall at word
            // ends, which match the following space, so REPLACE strips spaces: "Bank of the North"
            // gives "BN".
            migrationBuilder.Sql(@"UPDATE system_setup SET short_name = name, initials = REPLACE(array_to_string(array(select array_to_string(regexp_matches(name, '\y(?!(the|of)\y)\D', 'gi'),'')),''),' ','')", false);
        }

        /// <summary>
        /// Dropping these columns discards any stored images, names and initials.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "icon",
                table: "system_setup");

            migrationBuilder.DropColumn(
                name: "icon_file_name",
                table: "system_setup");

            migrationBuilder.DropColumn(
                name: "initials",
                table: "system_setup");

            migrationBuilder.DropColumn(
                name: "logo",
                table: "system_setup");

            migrationBuilder.DropColumn(
                name: "short_name",
                table: "system_setup");
        }
    }
}
