/*
 * Changes the assembly table so its eight cost, price, quantity and labor-hour columns lose their
 * fixed numeric(28,2) precision and scale, and adds five columns: two dates, two text fields and a
 * required weight. Up applies the change and Down reverses it. Entity Framework Core runs them in
 * migration-id order against the schema of CompanyDbContext, so each side must match the model
 * snapshot used for the next migration.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

#nullable disable

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210803202917_Expand_Assemblies")]
    public partial class Expand_Assemblies : Migration
    {
        /// <summary>
        /// Every AlterColumn here states both the new type "numeric" and the old type
        /// "numeric(28,2)". Entity Framework needs the old type to build the ALTER statement and to
        /// detect the change, so it must still match what Down restores.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each of the eight AlterColumn calls only removes the (28,2) precision and scale. The
            // CLR type stays decimal and the column stays non-nullable, so existing values are
            // kept and the mapped entity properties need no change.
            migrationBuilder.AlterColumn<decimal>(
                name: "subcontract_cost",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "sell_price",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "material_quantity",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "material_cost",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_hours3",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_hours2",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_hours1",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_cost",
                table: "assembly",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            // This date column and the next one are nullable with no default. Rows that already
            // exist get null here rather than a made-up date.
            migrationBuilder.AddColumn<DateTime>(
                name: "date_first_entered",
                table: "assembly",
                type: "date",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "date_last_changed",
                table: "assembly",
                type: "date",
                nullable: true);

            // This nullable text column holds no value for existing rows. Code that reads it must
            // handle null.
            migrationBuilder.AddColumn<string>(
                name: "entered_by",
                table: "assembly",
                type: "text",
                nullable: true);

            // Like entered_by, this is unbounded, nullable text, so older rows read back as null.
            migrationBuilder.AddColumn<string>(
                name: "feeding_rate",
                table: "assembly",
                type: "text",
                nullable: true);

            // Weight is the only added column that is non-nullable. The default of 0 fills every
            // existing row, so an assembly that was there before the migration reads back with
            // weight 0. Without a default, adding a NOT NULL column to a table that already has
            // rows would fail.
            migrationBuilder.AddColumn<decimal>(
                name: "weight",
                table: "assembly",
                type: "numeric",
                nullable: false,
                defaultValue: 0m);
        }

        /// <summary>
        /// Down reverses Up in two steps. It first drops the five added columns, which discards any
        /// data stored in them. It then narrows the eight columns back to numeric(28,2).
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These five DropColumn calls name exactly the columns Up adds. A column added to Up
            // later must also be dropped here, or rolling back leaves it behind.
            migrationBuilder.DropColumn(
                name: "date_first_entered",
                table: "assembly");

            migrationBuilder.DropColumn(
                name: "date_last_changed",
                table: "assembly");

            migrationBuilder.DropColumn(
                name: "entered_by",
                table: "assembly");

            migrationBuilder.DropColumn(
                name: "feeding_rate",
                table: "assembly");

            migrationBuilder.DropColumn(
                name: "weight",
                table: "assembly");

            // Narrowing back to numeric(28,2) means values written with more than two decimal
            // places after Up cannot keep those extra digits. For example, 1.2345 cannot be stored
            // exactly at scale 2.
            migrationBuilder.AlterColumn<decimal>(
                name: "subcontract_cost",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "sell_price",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "material_quantity",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "material_cost",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_hours3",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_hours2",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "labor_hours1",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            // The eight columns restored in Down are the same eight widened in Up, one for one.
            // Keep the two lists in step when editing either method.
            migrationBuilder.AlterColumn<decimal>(
                name: "labor_cost",
                table: "assembly",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");
        }
    }
}
