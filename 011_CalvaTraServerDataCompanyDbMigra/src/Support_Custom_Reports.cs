/*
 * Lets a stock report and a custom report share the same id by keying reports on id plus is_custom
 * instead of id alone. Up fills in missing print channels, drops the foreign keys, indexes and
 * primary keys built on the old single-column key, and adds a report_is_custom flag to snapshots,
 * logs and category links. It then rebuilds the keys as composites. Down undoes these steps in
 * roughly the reverse order and restores the single-column keys.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210204162145_Support_Custom_Reports")]
    public partial class Support_Custom_Reports : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This has to run before the AlterColumn below makes the column non-null. A default
            // value only applies to new rows, so any existing NULL would make that change fail.
            migrationBuilder.Sql("UPDATE reports SET print_channel_id = 1 WHERE print_channel_id IS NULL;");

            // Foreign keys that point at pk_reports must be dropped before that key, because the
            // database refuses to drop a key that other constraints still depend on.
            migrationBuilder.DropForeignKey(
                name: "fk_report_category_links_reports_report_id",
                table: "report_category_links");

            migrationBuilder.DropForeignKey(
                name: "fk_report_snapshots_reports_report_id",
                table: "report_snapshots");

            // This is replaced further down by a composite key on (id, is_custom).
            migrationBuilder.DropPrimaryKey(
                name: "pk_reports",
                table: "reports");

            // This index covers report_id alone and cannot serve as the composite lookup.
            migrationBuilder.DropIndex(
                name: "ix_report_snapshots_report_id",
                table: "report_snapshots");

            migrationBuilder.DropPrimaryKey(
                name: "pk_report_category_links",
                table: "report_category_links");

            migrationBuilder.DropIndex(
                name: "ix_report_category_links_report_id",
                table: "report_category_links");

            migrationBuilder.AlterColumn<int>(
                name: "print_channel_id",
                table: "reports",
                nullable: false,
                defaultValue: 1,
                oldClrType: typeof(int),
                oldType: "integer",
                oldNullable: true);

            // The default false marks every existing snapshot, log and link as referring to a
            // non-custom report. That matches how all reports were identified before this
            // migration.
            migrationBuilder.AddColumn<bool>(
                name: "report_is_custom",
                table: "report_snapshots",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "report_is_custom",
                table: "report_logs",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "report_is_custom",
                table: "report_category_links",
                nullable: false,
                defaultValue: false);

            // With this key, rows (5, false) and (5, true) can both exist, while a second (5,
            // true) is rejected.
            migrationBuilder.AddPrimaryKey(
                name: "pk_reports",
                table: "reports",
                columns: new[] { "id", "is_custom" });

            // One category can now link to both report 5 (stock) and report 5 (custom) without a
            // key clash.
            migrationBuilder.AddPrimaryKey(
                name: "pk_report_category_links",
                table: "report_category_links",
                columns: new[] { "category_id", "report_id", "report_is_custom" });

            migrationBuilder.CreateIndex(
                name: "ix_report_category_links_report_id_report_is_custom",
                table: "report_category_links",
                columns: new[] { "report_id", "report_is_custom" });

            // Deleting report (5, true) removes only the links with report_id 5 and
            // report_is_custom true, and leaves the links of report (5, false) in place.
            migrationBuilder.AddForeignKey(
                name: "fk_report_category_links_reports_report_id_report_is_custom",
                table: "report_category_links",
                columns: new[] { "report_id", "report_is_custom" },
                principalTable: "reports",
                principalColumns: new[] { "id", "is_custom" },
                onDelete: ReferentialAction.Cascade);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The composite foreign key has to go before the composite primary key it references.
            migrationBuilder.DropForeignKey(
                name: "fk_report_category_links_reports_report_id_report_is_custom",
                table: "report_category_links");

            migrationBuilder.DropPrimaryKey(
                name: "pk_reports",
                table: "reports");

            migrationBuilder.DropPrimaryKey(
                name: "pk_report_category_links",
                table: "report_category_links");

            migrationBuilder.DropIndex(
                name: "ix_report_category_links_report_id_report_is_custom",
                table: "report_category_links");

            // Dropping these flags discards which reports were custom. If reports still holds both
            // (5, false) and (5, true), restoring the id-only key below fails on the duplicate id.
            migrationBuilder.DropColumn(
                name: "report_is_custom",
                table: "report_snapshots");

            migrationBuilder.DropColumn(
                name: "report_is_custom",
                table: "report_logs");

            migrationBuilder.DropColumn(
                name: "report_is_custom",
                table: "report_category_links");

            // This only lifts the NOT NULL rule and removes the default, and existing channel
            // values stay as they are.
            migrationBuilder.AlterColumn<int>(
                name: "print_channel_id",
                table: "reports",
                type: "integer",
                nullable: true,
                oldClrType: typeof(int),
                oldDefaultValue: 1);

            migrationBuilder.AddPrimaryKey(
                name: "pk_reports",
                table: "reports",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_report_category_links",
                table: "report_category_links",
                columns: new[] { "category_id", "report_id" });

            migrationBuilder.CreateIndex(
                name: "ix_report_snapshots_report_id",
                table: "report_snapshots",
                column: "report_id");

            migrationBuilder.CreateIndex(
                name: "ix_report_category_links_report_id",
                table: "report_category_links",
                column: "report_id");

            migrationBuilder.AddForeignKey(
                name: "fk_report_category_links_reports_report_id",
                table: "report_category_links",
                column: "report_id",
                principalTable: "reports",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // With Restrict, a report that still has snapshots cannot be deleted, unlike category
            // links, which are deleted along with their report.
            migrationBuilder.AddForeignKey(
                name: "fk_report_snapshots_reports_report_id",
                table: "report_snapshots",
                column: "report_id",
                principalTable: "reports",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
