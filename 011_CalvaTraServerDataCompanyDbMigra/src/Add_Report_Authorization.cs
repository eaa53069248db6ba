/*
 * Adds a table of report authorization rules to the company database, each tying an optional user
 * name to an optional report or category with an allow-all flag. Up creates the table with its
 * key, two foreign keys and matching indexes, then seeds report categories with PostgreSQL SQL.
 * Down reverses only the table creation. Both foreign keys point at reports and report_categories,
 * so those tables must already exist before Up runs.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;


using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210322201310_Add_Report_Authorization")]
    public partial class Add_Report_Authorization : Migration
    {
        /// <summary>
        /// Steps run in order: the table and its constraints, then indexes on the new columns, then
        /// the seed. The seeded ids become valid targets for the category foreign key once Up
        /// completes.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only allow_all is required; the user, report and category references may be null.
            migrationBuilder.CreateTable(
                name: "report_authorization_rules",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_name = table.Column<string>(type: "text", nullable: true),
                    report_id = table.Column<string>(type: "text", nullable: true),
                    report_is_custom = table.Column<bool>(type: "boolean", nullable: true),
                    category_id = table.Column<string>(type: "text", nullable: true),
                    allow_all = table.Column<bool>(type: "boolean", nullable: false),
                    report_id1 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The text id has no default defined here, so every insert must supply its own
                    // value, and a duplicate id fails the insert.
                    table.PrimaryKey("pk_report_authorization_rules", x => x.id);
                    // A null category_id is allowed. A non-null value must match an existing
                    // report_categories id. No delete action is set here, so EF Core's default
                    // applies when a referenced category is removed.
                    table.ForeignKey(
                        name: "fk_report_authorization_rules_report_categories_category_id",
                        column: x => x.category_id,
                        principalTable: "report_categories",
                        principalColumn: "id");
                    // The key uses report_id1 together with report_is_custom. report_id itself
                    // gets no constraint or index in this migration. Under PostgreSQL's default
                    // matching, the check is skipped when either column is null: for example,
                    // report_id1 'R1' with report_is_custom null is accepted even if no such
                    // report exists. Restrict blocks deleting a report while any rule still
                    // references it.
                    table.ForeignKey(
                        name: "fk_report_authorization_rules_reports_report_id1_report_is_cus",
                        columns: x => new { x.report_id1, x.report_is_custom },
                        principalTable: "reports",
                        principalColumns: new[] { "id", "is_custom" },
                        onDelete: ReferentialAction.Restrict);
                });
            
            // PostgreSQL does not index foreign key columns on its own. This index speeds lookups
            // by category and the checks run when a category row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_report_authorization_rules_category_id",
                table: "report_authorization_rules",
                column: "category_id");

            // Column order matches the composite foreign key (report_id1, then report_is_custom),
            // so the index serves that key's lookups.
            migrationBuilder.CreateIndex(
                name: "ix_report_authorization_rules_report_id1_report_is_custom",
                table: "report_authorization_rules",
                columns: new[] { "report_id1", "report_is_custom" });

            // Seeds the nine standard categories into report_categories, a table this migration
            // does not create, so it must already exist when Up runs. Ids are the text strings '1'
            // to '9', and every seeded row has is_custom set to false. Rows already there (left by
            // a rollback, which drops only the rules table) are kept.
            migrationBuilder.Sql(@"
                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom) 
                VALUES ('1', '2021-01-30 08:19:31.737529', false, '2021-01-30 08:19:31.737529', null, 'Inventory', 'Inventory Reports', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('2', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Purchases', 'Purchases Reports', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('3', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Sales', 'Sales Reports', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('4', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Financial and Payroll', 'Financial and Payroll Reports', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('5', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Job Costing', 'Job Costing Reports', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('6', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Utility', 'Miscellaneous Utility Reports', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('7', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Import / Export', 'Utilities for Importing and Exporting Data', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('8', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Utilies - Functions', 'Utilities for Manipulating Data', false) ON CONFLICT (id) DO NOTHING;

                INSERT INTO report_categories(id, added, is_deleted, updated, row_version, name, notes, is_custom)
                VALUES ('9', '2021-03-22 05:00:00.000000', false, '2021-03-22 05:00:00.000000', null, 'Miscellaneous', 'Miscellaneous (Custom) Reports', false) ON CONFLICT (id) DO NOTHING;
");
        }

        /// <summary>
        /// Rolling back deletes every stored rule along with the table. No rule data survives a
        /// Down followed by a new Up.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table removes its indexes and foreign keys with it, so no separate
            // DropIndex or DropForeignKey calls are needed.
            migrationBuilder.DropTable(
                name: "report_authorization_rules");
        }
    }
}
