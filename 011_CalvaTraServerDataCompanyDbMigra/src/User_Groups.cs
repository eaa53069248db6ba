/*
 * An Entity Framework Core migration for the PostgreSQL-backed CompanyDbContext that adds user
 * groups to report authorization and dashboards. Up renames the rule's user column, adds new
 * columns to existing tables, and creates the user_groups and dashboard_user_groups tables. It
 * then indexes the new group reference columns and links report_authorization_rules to user_groups
 * with a foreign key. Down undoes these steps in roughly reverse order, so that the constraint is
 * dropped before the table it points to.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220412142653_User_Groups")]
    public partial class User_Groups : Migration
    {
        /// <summary>
        /// The foreign key is added last because it needs both the user_group_id column and the
        /// user_groups table with its primary key to already exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the stored values. Whatever was in user_name now sits unchanged under
            // user_id, and no data is converted.
            migrationBuilder.RenameColumn(
                name: "user_name",
                table: "report_authorization_rules",
                newName: "user_id");

            // The column is nullable, so existing category rows simply get null.
            migrationBuilder.AddColumn<string>(
                name: "parent_policy_id",
                table: "report_categories",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "user_group_id",
                table: "report_authorization_rules",
                type: "text",
                nullable: true);

            // A non-null column added to a table that already has rows needs a default. Every
            // existing dashboard therefore gets an empty string as its group.
            migrationBuilder.AddColumn<string>(
                name: "group",
                table: "dashboards",
                type: "text",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "users",
                table: "dashboards",
                type: "jsonb",
                nullable: true);

            // The rowVersion flag makes row_version an EF concurrency token. The two timestamps
            // use "without time zone", so values are stored without any offset.
            migrationBuilder.CreateTable(
                name: "user_groups",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    policies = table.Column<string>(type: "jsonb", nullable: true),
                    members = table.Column<string>(type: "jsonb", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_user_groups", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "dashboard_user_groups",
                columns: table => new
                {
                    group = table.Column<string>(type: "text", nullable: false),
                    user_group_id = table.Column<string>(type: "text", nullable: false)
                });

            // This index backs the foreign key created below, which speeds up lookups of the rules
            // for a given group.
            migrationBuilder.CreateIndex(
                name: "ix_report_authorization_rules_user_group_id",
                table: "report_authorization_rules",
                column: "user_group_id");

            migrationBuilder.CreateIndex(
                name: "ix_dashboard_user_groups_user_group_id",
                table: "dashboard_user_groups",
                column: "user_group_id");

            // With Restrict, deleting a user group fails while any rule still references it. Rules
            // whose user_group_id is null are not affected.
            migrationBuilder.AddForeignKey(
                name: "fk_report_authorization_rules_user_groups_user_group_id",
                table: "report_authorization_rules",
                column: "user_group_id",
                principalTable: "user_groups",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// The foreign key must go first, because user_groups cannot be dropped while
        /// report_authorization_rules still references it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_report_authorization_rules_user_groups_user_group_id",
                table: "report_authorization_rules");

            migrationBuilder.DropTable(
                name: "dashboard_user_groups");

            migrationBuilder.DropTable(
                name: "user_groups");

            migrationBuilder.DropIndex(
                name: "ix_report_authorization_rules_user_group_id",
                table: "report_authorization_rules");

            // Dropping these columns permanently discards any values written to them after Up ran.
            migrationBuilder.DropColumn(
                name: "parent_policy_id",
                table: "report_categories");

            migrationBuilder.DropColumn(
                name: "user_group_id",
                table: "report_authorization_rules");

            migrationBuilder.DropColumn(
                name: "group",
                table: "dashboards");

            migrationBuilder.DropColumn(
                name: "users",
                table: "dashboards");

            // The rename back leaves the data as it is, so values written as ids stay in
            // user_name.
            migrationBuilder.RenameColumn(
                name: "user_id",
                table: "report_authorization_rules",
                newName: "user_name");
        }
    }
}
