/*
 * Schema migration for the company database, bound to CompanyDbContext by its attribute, with its
 * migration id setting where it runs among the other migrations. Up adds a required integer
 * "number" column to dispatches and creates fourteen single-column indexes on id and status
 * columns of the work order, invoice, system setup and name tables. Down undoes the same changes,
 * dropping every index by name and then removing the column.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210608154119_Dispatch_Numbers")]
    public partial class Dispatch_Numbers: Migration
    {
        /// <summary>
        /// Applies the schema changes. Statements run in the order written: the column first, then
        /// the indexes, which touch no column added here.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, existing dispatch rows need a value, and
            // defaultValue fills each with 0. For example, three existing dispatches would all
            // read number 0 after the upgrade. No index or unique constraint is put on this
            // column, so repeated numbers are not rejected by the database.
            migrationBuilder.AddColumn<int>(
                name: "number",
                table: "dispatches",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // CreateIndex with no unique flag builds an ordinary non-unique index, so rows may
            // share the same item_id. Indexing these id columns mainly speeds lookups and joins
            // that filter on them.
            migrationBuilder.CreateIndex(
                name: "ix_work_order_detail_item_id",
                table: "work_order_detail",
                column: "item_id");

            migrationBuilder.CreateIndex(
                name: "ix_work_order_customer_id",
                table: "work_order",
                column: "customer_id");

            migrationBuilder.CreateIndex(
                name: "ix_work_order_job_id",
                table: "work_order",
                column: "job_id");

            migrationBuilder.CreateIndex(
                name: "ix_work_order_salesperson_id",
                table: "work_order",
                column: "salesperson_id");

            migrationBuilder.CreateIndex(
                name: "ix_work_order_ship_to_name_id",
                table: "work_order",
                column: "ship_to_name_id");

            migrationBuilder.CreateIndex(
                name: "ix_system_setup_report_stylesheet_id",
                table: "system_setup",
                column: "report_stylesheet_id");

            migrationBuilder.CreateIndex(
                name: "ix_system_setup_zip_code_id",
                table: "system_setup",
                column: "zip_code_id");

            migrationBuilder.CreateIndex(
                name: "ix_name_zip_code_id",
                table: "name",
                column: "zip_code_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_detail_item_id",
                table: "invoice_detail",
                column: "item_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_customer_id",
                table: "invoice",
                column: "customer_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_customer_type_id",
                table: "invoice",
                column: "customer_type_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_salesperson_id",
                table: "invoice",
                column: "salesperson_id");

            migrationBuilder.CreateIndex(
                name: "ix_invoice_ship_to_name_id",
                table: "invoice",
                column: "ship_to_name_id");

            // tax_status is indexed like the id columns, as a plain non-unique index on the
            // invoice table.
            migrationBuilder.CreateIndex(
                name: "ix_invoice_tax_status",
                table: "invoice",
                column: "tax_status");
        }

        /// <summary>
        /// Reverses Up. Each DropIndex name and table must match the name given to CreateIndex, or
        /// the drop fails when the migration is rolled back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Indexes are removed in the same order Up created them. None of them is on
            // dispatches.number, so they can be dropped before or after the column.
            migrationBuilder.DropIndex(
                name: "ix_work_order_detail_item_id",
                table: "work_order_detail");

            migrationBuilder.DropIndex(
                name: "ix_work_order_customer_id",
                table: "work_order");

            migrationBuilder.DropIndex(
                name: "ix_work_order_job_id",
                table: "work_order");

            migrationBuilder.DropIndex(
                name: "ix_work_order_salesperson_id",
                table: "work_order");

            migrationBuilder.DropIndex(
                name: "ix_work_order_ship_to_name_id",
                table: "work_order");

            migrationBuilder.DropIndex(
                name: "ix_system_setup_report_stylesheet_id",
                table: "system_setup");

            migrationBuilder.DropIndex(
                name: "ix_system_setup_zip_code_id",
                table: "system_setup");

            migrationBuilder.DropIndex(
                name: "ix_name_zip_code_id",
                table: "name");

            migrationBuilder.DropIndex(
                name: "ix_invoice_detail_item_id",
                table: "invoice_detail");

            migrationBuilder.DropIndex(
                name: "ix_invoice_customer_id",
                table: "invoice");

            migrationBuilder.DropIndex(
                name: "ix_invoice_customer_type_id",
                table: "invoice");

            migrationBuilder.DropIndex(
                name: "ix_invoice_salesperson_id",
                table: "invoice");

            migrationBuilder.DropIndex(
                name: "ix_invoice_ship_to_name_id",
                table: "invoice");

            migrationBuilder.DropIndex(
                name: "ix_invoice_tax_status",
                table: "invoice");

            // Dropping the column discards every stored dispatch number. Applying Up again
            // restores the column only with the default 0 in each row.
            migrationBuilder.DropColumn(
                name: "number",
                table: "dispatches");
        }
    }
}
