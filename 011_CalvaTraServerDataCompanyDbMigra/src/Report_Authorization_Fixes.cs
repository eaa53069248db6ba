/*
 * Reshapes the report_authorization_rules table of the company database when EF Core applies or
 * reverts this migration. Up removes the report_id1 column with its index and foreign key, adds
 * audit, soft-delete and row-version columns, and links report_id plus report_is_custom to the
 * composite key of reports. Down undoes each step in reverse order, so the two methods must stay
 * mirror images of each other.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20210323144547_Report_Authorization_Fixes")]
	public partial class Report_Authorization_Fixes : Migration
	{
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// The foreign key and the index both depend on report_id1, so they are dropped before
			// the column; dropping the column first would fail while they still reference it.
			migrationBuilder.DropForeignKey(
				name: "fk_report_authorization_rules_reports_report_id1_report_is_cus",
				table: "report_authorization_rules");

			migrationBuilder.DropIndex(
				name: "ix_report_authorization_rules_report_id1_report_is_custom",
				table: "report_authorization_rules");

			migrationBuilder.DropColumn(
				name: "report_id1",
				table: "report_authorization_rules");

			// The column is non-nullable, so rows already in the table get the default of year 1,
			// January 1, midnight as their added value; updated below gets the same default.
			migrationBuilder.AddColumn<DateTime>(
				name: "added",
				table: "report_authorization_rules",
				type: "timestamp without time zone",
				nullable: false,
				defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

			migrationBuilder.AddColumn<bool>(
				name: "is_deleted",
				table: "report_authorization_rules",
				type: "boolean",
				nullable: false,
				defaultValue: false);

			// Nullable with no default, so existing rows start with null; rowVersion: true marks
			// the column to EF Core as the row version it uses in concurrency checks.
			migrationBuilder.AddColumn<byte[]>(
				name: "row_version",
				table: "report_authorization_rules",
				type: "bytea",
				rowVersion: true,
				nullable: true);

			migrationBuilder.AddColumn<DateTime>(
				name: "updated",
				table: "report_authorization_rules",
				type: "timestamp without time zone",
				nullable: false,
				defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

			// The index is created before the foreign key that uses the same two columns.
			migrationBuilder.CreateIndex(
				name: "ix_report_authorization_rules_report_id_report_is_custom",
				table: "report_authorization_rules",
				columns: new[] {"report_id", "report_is_custom"});

			// Restrict makes the database refuse to delete a report while any rule still
			// references it through these two columns.
			migrationBuilder.AddForeignKey(
				name: "fk_report_authorization_rules_reports_report_id_report_is_cust",
				table: "report_authorization_rules",
				columns: new[] { "report_id", "report_is_custom" },
				principalTable: "reports",
				principalColumns: new[] { "id", "is_custom" },
				onDelete: ReferentialAction.Restrict);
		}

		/// <summary>
		/// Reverting drops the four added columns, so any data written to them is lost.
		/// </summary>
		protected override void Down(MigrationBuilder migrationBuilder)
		{
			migrationBuilder.DropForeignKey(
				name: "fk_report_authorization_rules_reports_report_id_report_is_cust",
				table: "report_authorization_rules");

			migrationBuilder.DropIndex(
				name: "ix_report_authorization_rules_report_id_report_is_custom",
				table: "report_authorization_rules");

			migrationBuilder.DropColumn(
				name: "added",
				table: "report_authorization_rules");

			migrationBuilder.DropColumn(
				name: "is_deleted",
				table: "report_authorization_rules");

			migrationBuilder.DropColumn(
				name: "row_version",
				table: "report_authorization_rules");

			migrationBuilder.DropColumn(
				name: "updated",
				table: "report_authorization_rules");

			// The restored report_id1 is nullable text, so existing rows get null, and links that
			// were held in the dropped column are not recovered.
			migrationBuilder.AddColumn<string>(
				name: "report_id1",
				table: "report_authorization_rules",
				type: "text",
				nullable: true);

			migrationBuilder.CreateIndex(
				name: "ix_report_authorization_rules_report_id1_report_is_custom",
				table: "report_authorization_rules",
				columns: new[] { "report_id1", "report_is_custom" });

			migrationBuilder.AddForeignKey(
				name: "fk_report_authorization_rules_reports_report_id1_report_is_cus",
				table: "report_authorization_rules",
				columns: new[] { "report_id1", "report_is_custom" },
				principalTable: "reports",
				principalColumns: new[] { "id", "is_custom" },
				onDelete: ReferentialAction.Restrict);
		}
	}
}
