/*
 * Moves the company database schema forward and back for one EF Core migration against PostgreSQL.
 * Up creates five tables for email accounts, emails, their attachments, report snapshots and
 * rental type templates. It also adds nullable hours_allowed and overage_charge columns to
 * existing rental tables and turns rentals.days from text into integer. The days conversion runs
 * as raw SQL so blank or whitespace-only values become NULL: ' 7 ' becomes 7 and '' becomes NULL.
 * Indexes and foreign keys come last, once every table they refer to exists, and Down undoes the
 * steps with child tables dropped before their parents.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201105213637_Rental_Type_Templates")]
    public partial class Rental_Type_Templates : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // email_accounts has no foreign keys and no added, updated or row_version columns; its
            // two ssl flags are non-nullable, so every row must carry a value for each.
            migrationBuilder.CreateTable(
                name: "email_accounts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    type = table.Column<string>(type: "text", nullable: true),
                    outgoing_server = table.Column<string>(type: "text", nullable: true),
                    outgoing_username = table.Column<string>(type: "text", nullable: true),
                    outgoing_password = table.Column<string>(type: "text", nullable: true),
                    outgoing_ssl = table.Column<bool>(type: "boolean", nullable: false),
                    incoming_server = table.Column<string>(type: "text", nullable: true),
                    incoming_username = table.Column<string>(type: "text", nullable: true),
                    incoming_password = table.Column<string>(type: "text", nullable: true),
                    incoming_ssl = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_email_accounts", x => x.id);
                });

            // email_id and report_snapshot_id are both nullable, so an attachment may link to an
            // email, a report snapshot, both or neither; the links are enforced only by the
            // foreign keys added near the end, since emails and report_snapshots do not exist yet
            // at this point.
            migrationBuilder.CreateTable(
                name: "email_attachments",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    email_id = table.Column<string>(type: "text", nullable: true),
                    data = table.Column<byte[]>(type: "bytea", nullable: true),
                    report_snapshot_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_email_attachments", x => x.id);
                });

            // hours_allowed and days are non-nullable integers here, while the matching columns on
            // rentals stay nullable, so template rows always carry both values.
            migrationBuilder.CreateTable(
                name: "rental_type_templates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    hours_allowed = table.Column<int>(type: "integer", nullable: false),
                    days = table.Column<int>(type: "integer", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_type_templates", x => x.id);
                });

            // Column names such as from and to are SQL keywords; the PostgreSQL provider quotes
            // identifiers in the SQL it generates, so they work as plain column names.
            migrationBuilder.CreateTable(
                name: "emails",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    subject = table.Column<string>(type: "text", nullable: true),
                    from = table.Column<string>(type: "text", nullable: true),
                    from_name = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    to = table.Column<string>(type: "text", nullable: true),
                    to_name = table.Column<string>(type: "text", nullable: true),
                    bcc = table.Column<string>(type: "text", nullable: true),
                    cc = table.Column<string>(type: "text", nullable: true),
                    body = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_emails", x => x.id);
                });

            // report_id is the only column among the new tables that points at a table outside
            // this migration, the existing reports table.
            migrationBuilder.CreateTable(
                name: "report_snapshots",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    data = table.Column<byte[]>(type: "bytea", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    report_id = table.Column<string>(type: "text", nullable: true),
                    report_parameters = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_snapshots", x => x.id);
                });

            // Added as nullable so existing rentals rows need no default and simply read NULL
            // until a value is written.
            migrationBuilder.AddColumn<int>(
                name: "hours_allowed",
                table: "rentals",
                type: "integer",
                nullable: true);

            // numeric with no precision or scale keeps whatever digits are stored; it is nullable
            // like hours_allowed, so existing detail rows are left untouched.
            migrationBuilder.AddColumn<decimal>(
                name: "overage_charge",
                table: "rental_details",
                type: "numeric",
                nullable: true);

            // text to integer needs a USING clause, which AlterColumn does not write
            migrationBuilder.Sql("ALTER TABLE rentals ALTER COLUMN days TYPE integer USING NULLIF(trim(days), '')::integer;");

            // Each foreign-key column gets its own index, so joins from the parent and the
            // reference checks made when a parent row is deleted do not scan the whole child
            // table.
            migrationBuilder.CreateIndex(
                name: "ix_email_attachments_email_id",
                table: "email_attachments",
                column: "email_id");

            migrationBuilder.CreateIndex(
                name: "ix_email_attachments_report_snapshot_id",
                table: "email_attachments",
                column: "report_snapshot_id");

            migrationBuilder.CreateIndex(
                name: "ix_report_snapshots_report_id",
                table: "report_snapshots",
                column: "report_id");

            // No onDelete is passed, so the default NoAction applies and an emails row still
            // referenced by an attachment cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_email_attachments_emails_email_id",
                table: "email_attachments",
                column: "email_id",
                principalTable: "emails",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_email_attachments_report_snapshots_report_snapshot_id",
                table: "email_attachments",
                column: "report_snapshot_id",
                principalTable: "report_snapshots",
                principalColumn: "id");

            // Restrict makes PostgreSQL refuse at once to delete a reports row that any snapshot
            // still references.
            migrationBuilder.AddForeignKey(
                name: "fk_report_snapshots_reports_report_id",
                table: "report_snapshots",
                column: "report_id",
                principalTable: "reports",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverses Up; dropping a table also drops its indexes and the foreign keys it owns, so
        /// none of those are removed separately.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "email_accounts");

            // email_attachments goes before emails and report_snapshots because its foreign keys
            // reference both, and PostgreSQL will not drop a table that another table still
            // references.
            migrationBuilder.DropTable(
                name: "email_attachments");

            migrationBuilder.DropTable(
                name: "rental_type_templates");

            migrationBuilder.DropTable(
                name: "emails");

            migrationBuilder.DropTable(
                name: "report_snapshots");

            // Dropping these columns discards any hours_allowed and overage_charge values written
            // since Up ran.
            migrationBuilder.DropColumn(
                name: "hours_allowed",
                table: "rentals");

            migrationBuilder.DropColumn(
                name: "overage_charge",
                table: "rental_details");

            // Turns days back into text, so 7 becomes '7'; rows whose blank text Up turned into
            // NULL stay NULL and do not become '' again.
            migrationBuilder.AlterColumn<string>(
                name: "days",
                table: "rentals",
                type: "text",
                nullable: true,
                oldClrType: typeof(int),
                oldNullable: true);
        }
    }
}
